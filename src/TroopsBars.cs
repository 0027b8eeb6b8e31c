/*
 * Stacks up to three coloured ProgressBar segments end to end inside _Bounds, so together they
 * show the shares of three values. UpdateBars is the entry point. For each positive value it
 * either creates that colour's bar from _BarPrefab or, if the bar exists, assigns its range within
 * the running sum. For a value of zero or less it destroys that bar's object. The three Add
 * methods differ only in name, colour and the field they fill.
 */
using UnityEngine;

public class TroopsBars : MonoBehaviour {
    public Bounds _Bounds;
    public GameObject _BarPrefab;
    public Color BarColorRed;
    public Color BarColorGreen;
    public Color BarColorBlue;

    private ProgressBar bar_red;
    private ProgressBar bar_green;
    private ProgressBar bar_blue;
    
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
    }
    public void AddRedBar () {
        GameObject bar = (GameObject) GameObject.Instantiate (_BarPrefab);
        bar.transform.parent = this.transform;
        // All bars share this offset and the x extent of _Bounds, so they overlap in depth and
        // differ only by the range UpdateBars gives them.
        bar.transform.localPosition = -Vector3.forward * 0.5f;
        bar.name = "Red Bar";
        bar_red = bar.GetComponent<ProgressBar> ();
        bar_red.Color = BarColorRed;
        // Only the x extent is passed on; the y and z of _Bounds play no part in the bars.
        bar_red.SetBounds (_Bounds.min.x, _Bounds.max.x);
    }
    public void AddGreenBar () {
        GameObject bar = (GameObject) GameObject.Instantiate (_BarPrefab);
        bar.transform.parent = this.transform;
        bar.transform.localPosition = -Vector3.forward * 0.5f;
        bar.name = "Green Bar";
        bar_green = bar.GetComponent<ProgressBar> ();
        bar_green.Color = BarColorGreen;
        bar_green.SetBounds (_Bounds.min.x, _Bounds.max.x);
    }
    public void AddBlueBar () {
        GameObject bar = (GameObject) GameObject.Instantiate (_BarPrefab);
        bar.transform.parent = this.transform;
        bar.transform.localPosition = -Vector3.forward * 0.5f;
        bar.name = "Blue Bar";
        bar_blue = bar.GetComponent<ProgressBar> ();
        bar_blue.Color = BarColorBlue;
        bar_blue.SetBounds (_Bounds.min.x, _Bounds.max.x);
    }
    public void UpdateBars (float value_r, float value_g, float value_b) {
        // Negative values count as zero in the total, so each bar's share is its value over the
        // sum of the positive values.
        float max_count = Mathf.Max(0f, value_r) + Mathf.Max(0f, value_g) + Mathf.Max(0f, value_b);
        float next_pos = 0.0f;

        // Example with all bars present: (2, 0, 3) gives max_count 5, red spans 0..2, green is
        // destroyed and blue spans 2..5. On the call that creates a bar, creation is all that
        // happens: its range is set from the next call, and next_pos is not advanced for it.
        if (value_r > 0.0f) {
            if (bar_red != null) {
                bar_red._Maximum = max_count;
                bar_red._ValueStart = next_pos;
                bar_red._ValueEnd = next_pos + value_r;
                next_pos += value_r;
                bar_red.UpdateBar ();
            } else {
                AddRedBar ();
            }
        } else if (bar_red != null) {
            // bar_red keeps the reference. Once destruction completes, Unity's equality check
            // treats the object as null, so a later positive value creates a new bar.
            UnityEngine.Object.Destroy (bar_red.gameObject);
        }

        if (value_g > 0.0f) {
            if (bar_green != null) {
                bar_green._Maximum = max_count;
                bar_green._ValueStart = next_pos;
                bar_green._ValueEnd = next_pos + value_g;
                next_pos += value_g;
                bar_green.UpdateBar ();
            } else {
                AddGreenBar ();
            }
        } else if (bar_green != null) {
            UnityEngine.Object.Destroy (bar_green.gameObject);
        }

        if (value_b > 0.0f) {
            if (bar_blue != null) {
                bar_blue._Maximum = max_count;
                bar_blue._ValueStart = next_pos;
                bar_blue._ValueEnd = next_pos + value_b;
                next_pos += value_b;
                bar_blue.UpdateBar ();
            } else {
                AddBlueBar ();
            }
        } else if (bar_blue != null) {
            UnityEngine.Object.Destroy (bar_blue.gameObject);
        }
    }
    private void OnDrawGizmos () {
        // Draws _Bounds in the editor as a wire box offset from the object's world position,
        // ignoring rotation and scale.
        Gizmos.DrawWireCube (transform.position + _Bounds.center, _Bounds.size);
    }
}
