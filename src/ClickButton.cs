/*
 * Runs a menu button from the shared pointer events. While the mouse is held over its collider, it
 * shows the pushed sprite and label colour and shrinks. When the mouse is released over it, it
 * reports its ButtonID to the menu system once the shrink has eased back. Hits call DaInput's
 * EatButton, so level input does not also react that frame. TurnOnOff swaps in the disabled sprite
 * and makes the input handlers ignore input.
 */
using UnityEngine;

/// <summary>
/// click_button.cs
/// A clickable button. Used for the menu.
/// </summary>

public class ClickButton : MonoBehaviour
{
    private bool _diabled;

    public Transform root;

    public eButtonID ButtonID;
    public SpriteRenderer Body;
    public TextMesh Label;

    private Sprite _Normal;
    public Sprite _Pushed;
    public Sprite _Disabled;

    /// <summary>
    /// click counts frames: it is set to 2 on each held frame that hits and drops by one in
    /// LateUpdate, so the pushed look outlasts the pointer by up to two frames.
    /// </summary>
    int click;
    bool push;
    bool sfx_played;

	float click_timer;
	float prev_click_timer;

	Vector3 org_scale;

    private RaycastHit hit = new RaycastHit();

    // Use this for initialization
    void Awake()
    {
        if (root == null)
        {
            root = transform;
        }

        if (Body != null)
        {
            _Normal = Body.sprite;
        }

		org_scale=root.localScale;
    }

    void Start()
    {

    }

    void OnEnable()
    {
        DaInput.onGUIButtonDown += OnButtonDown;
        DaInput.onGUIButton += OnButton;
        DaInput.onGUIButtonUp += OnButtonUp;
    }

    void OnDisable()
    {
        DaInput.onGUIButtonDown -= OnButtonDown;
        DaInput.onGUIButton -= OnButton;
        DaInput.onGUIButtonUp -= OnButtonUp;
    }

    void OnButtonDown(int button)
    {

    }

    void OnButton(int button)
    {
        if(_diabled)return;

        // The ray comes from the GUI camera through the mouse position and is tested against this
        // collider only, up to 100 units.
        if (collider.Raycast(MenuSystem.singleton.GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100))
        {
            click=2;
            DaInput.singleton.EatButton();

            if (Label != null)
            {
                Label.color = Commons._Singleton.PushedButtonTextColor;
            }

            if (Body != null&&_Pushed!=null)
            {
                Body.sprite = _Pushed;
            }

            // sfx_played limits the sound to once per press, and it is cleared on release or once
            // the pointer is off the button with click at 0.
            if(!sfx_played){
                sfx_played=true;
                Sfx.singleton.PlayButton();
            }
        }
        else if(click==0)
        {
            sfx_played=false;

            if (Body != null && _Normal != null)
            {
                Body.sprite = _Normal;
            }

            if (Label != null)
            {
                Label.color = Commons._Singleton.NormalButtonTextColor;
            }

        }
          
    }

    void OnButtonUp(int button)
    {
        sfx_played=false;

        if(_diabled)return;

        if (collider.Raycast(MenuSystem.singleton.GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100))
        {
            push=true;
            DaInput.singleton.EatButton();
        }

        if (Body != null&&_Normal!=null)
        {
            Body.sprite =_Normal;
        }

        if (Label != null)
        {
            Label.color = Commons._Singleton.NormalButtonTextColor;
        }
    }

    void LateUpdate()
    {
        if(click>0){
            click--;

			// At 28 per second, click_timer crosses 0 to 1 in about 36 ms, and that value lerps
			// the scale down to 95% of its original size.
			click_timer+=Time.deltaTime*28;
        }else{
			click_timer-=Time.deltaTime*28;
        }

		click_timer=Mathf.Clamp01(click_timer);

		// Scale is rewritten only while the timer is moving, so a button at rest leaves localScale
		// alone.
		if(prev_click_timer!=click_timer){
			root.localScale=Vector3.Lerp(org_scale,org_scale*0.95f,click_timer);
		}
		prev_click_timer=click_timer;


        if(push){

			// The click is delivered only after the button has sprung back below 0.02, so push may
			// wait several frames after release.
			if(click_timer<0.02f){
	            push=false;
	
	            MenuSystem.singleton.OnClickButton(ButtonID,gameObject);
			}
        }
    }

    /// <summary>
    /// Enabling restores only the normal sprite, and the label colour is left as it was.
    /// </summary>
    public void TurnOnOff(bool status){
        if (status)
        {
            if (Body != null && _Normal != null)
            {
                Body.sprite = _Normal;
            }
            _diabled = false;
        }
        if (!status)
        {
            if (Body != null && _Disabled != null)
            {
                Body.sprite = _Disabled;
            }
            _diabled = true;
        }
    }
}
