/*
 * Runs the IconGlue layout for every child, active or not, including in edit mode, whenever
 * UpdateMe is on and the screen size changed since the last pass. Setting UpdateMe also moves the
 * GUI camera onto this object and, when set true, re-runs each child's ManualInit before the next
 * layout.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IconGlueMaster : MonoBehaviour 
{
    public Camera GUICamera;


    public float LandscapeSize = 3.17f;
    public float PortraitSize = 3.17f;
    
    bool _UpdateMe = false;

    public bool UpdateMe
    {
        get
        {
            return _UpdateMe;
        }
        set
        {
            
            // Runs on every set, before the flag changes, so GUICamera must already be assigned.
            GUICamera.transform.position = gameObject.transform.position;
            {
                _UpdateMe = value;
                if (value)
                    ManualInit();
            }
        }
    }

	void Awake ()
    {
        _UpdateMe = false;
        float dpi = Mathf.Sqrt(Mathf.Pow(Screen.width, 2) + Mathf.Pow(Screen.height, 2)) // diagonal pixels
            / Mathf.Max(11, Screen.dpi);
	}
	
	void Update () 
    {
        if(UpdateMe)
            UpdatePositions();

	}

    /// <summary>
    /// Both start at 0, so the first pass with UpdateMe on always lays out.
    /// </summary>
    int updated_width = 0;
    int updated_height = 0;
    public void UpdatePositions()
    {
        if (UpdateMe)
        {
            // Layout runs only when the size differs from the last pass; landscape means width
            // strictly greater than height, so a square screen uses PortraitSize.
            if (updated_width != Screen.width || updated_height != Screen.height)
            {
                if(Screen.width>Screen.height)
                {
                    GUICamera.orthographicSize = LandscapeSize;
                }else{
                    GUICamera.orthographicSize = PortraitSize;
                }

                IconGlue[] icons = gameObject.GetComponentsInChildren<IconGlue>(true);
                for (int i = 0; i != icons.Length;i++)
                {
                    icons[i].UpdateLepy(GUICamera);
                }
                updated_width = Screen.width;
                updated_height = Screen.height;
            }
        }
    }

    void OnDrawGizmos()
    { 
       
        Gizmos.color = new Color(1, 1, 1, 0.2f);
        Gizmos.DrawWireCube(transform.position - Vector3.forward * 15f, new Vector3(10,10,30.1f));
    }

    void ManualInit()
    {
        IconGlue[] icons = gameObject.GetComponentsInChildren<IconGlue>(true);
        for (int i = 0; i != icons.Length; i++)
        {
            icons[i].ManualInit();

        }
    }
}
