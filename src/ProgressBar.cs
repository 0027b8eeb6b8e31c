/*
 * Draws one segment of a bar between the horizontal bounds given by SetBounds. Its owner writes
 * _ValueStart, _ValueEnd and _Maximum and calls UpdateBar to refresh the number labels. Update
 * then eases the drawn segment toward those values each frame, placing and sizing _Bar in
 * proportion inside the bounds and centring the first label on it.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
    public BorderedGUI _Bar;

    public TextMesh [] _ValueTexts;

    public float _ValueStart;
    public float _ValueEnd;
    public float _Maximum;

    // smoothed bounds of the bar

    private float valueStart_target;
    private float valueEnd_target;
    private float maximum_target;

    private float bound_min;
    private float bound_max;

    private float width;

    public Color Color { set { renderer.material.color = value; } }

    // Use this for initialization
    void Start () {
    
    }
    public void UpdateBar () {
        float width = _ValueEnd - _ValueStart;

        // The label shows the segment length rounded, for example a range of 2 to 5.4 shows 3.
        string result = Mathf.RoundToInt(width).ToString ();

        for (int i = 0; i != _ValueTexts.Length; ++i) {
            _ValueTexts[i].text = result;
        }
    }
    void Update () {
        // Each frame covers a tenth of the remaining gap, so the bar eases instead of jumping. A
        // maximum near zero is replaced by 0.1 to keep the divisions below finite.
        maximum_target = Mathf.Lerp(maximum_target, _Maximum, 0.1f);
        if (Mathf.Approximately(maximum_target, 0.0f))
            maximum_target = 0.1f;

        valueStart_target = Mathf.Lerp(valueStart_target, _ValueStart, 0.1f);
        valueEnd_target = Mathf.Lerp(valueEnd_target, _ValueEnd, 0.1f);

        float w = valueEnd_target - valueStart_target;
        float width_scale = w / maximum_target;
        
        Vector3 new_pos = _Bar.transform.localPosition;
        // Example: with bounds -1..1 (width 2), start 2, end 5 and maximum 5 once settled, x = -1
        // + 2/5*2 = -0.2 and the size is 3/5*2 = 1.2.
        new_pos.x = bound_min + (valueStart_target / maximum_target * width);
        _Bar.transform.localPosition = new_pos;
        _Bar.Wymiary.x = (width_scale) * width;
        _Bar.UpdateSize ();

        new_pos = _ValueTexts[0].transform.position;
        new_pos.x = _Bar.renderer.bounds.center.x;
        new_pos.y = _Bar.renderer.bounds.center.y;
        _ValueTexts[0].transform.position = new_pos;
    }
    public void SetBounds (float min, float max) {
        bound_min = min;
        bound_max = max;
        // Until this runs, width is 0, so the segment has zero size and sits at bound_min.
        width = bound_max - bound_min;
    }
}
