/*
 * Turns level pointer input into camera panning and base-to-base troop orders, and maps points
 * between the main camera and a separate GUI camera for HUD placement. Game events toggle the play
 * flag, and the input handlers and LateUpdate do nothing while it is false. DaInput delivers
 * button down, hold and up callbacks: down either selects a Base or starts a drag, hold either
 * pans or aims at a target base while updating the MovePath arrows, and up sends troops or clears
 * the selection. Drag and edge scrolling both feed a shared velocity that LateUpdate applies to
 * CameraControl's target and damps.
 */
using UnityEngine;
using System.Linq;

public class GameGUI : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; HudButton reads it every LateUpdate, so a GameGUI must be in the scene for HUD
    /// buttons to place themselves.
    /// </summary>
    public static GameGUI singleton;

    public enum eTouchMode
    {
        none        =   0,
        slide       =   1,
        baseselected=   2,
        target      =   3,

        upgrate     =   4
    }

    /// <summary>
    /// Last pointer position from MouseToWorld while dragging, in screen fractions rather than
    /// world units; replaced every hold frame so each frame adds only the newest movement.
    /// </summary>
    Vector3 grab_pos;
    bool grabbed;
    float camera_y;

    public Camera GUICamera;

    Plane ground;

    eTouchMode touch_mode;
    Vector3 screen_size;
    /// <summary>
    /// Pan velocity shared by dragging and edge scrolling; LateUpdate consumes and damps it.
    /// </summary>
    Vector3 velocity;

    bool play;


    Base selected_base = null;

    /// <summary>
    /// True from a press that landed on a selectable or already selected base until the release;
    /// only then does holding redraw the path preview.
    /// </summary>
    bool base_hit;


	void Awake () 
    {
        singleton       =   this;
        ground          =   new Plane(Vector3.up, Vector3.zero);
        // Reciprocals of the screen size let MouseToWorld turn pixels into 0..1 fractions by
        // multiplying; they are taken once here.
        screen_size     =   new Vector3(1f / Screen.width, 1f, 1f / Screen.height);
	}
	
	void Start() 
    {
        camera_y        =   Camera.main.transform.position.y;
	}
	

    /// <summary>
    /// OnDisable removes exactly these handlers, so a disabled or destroyed GUI is not called back
    /// by the static events; game over and game won share onGameEnd.
    /// </summary>
    void OnEnable()
    {
        Game.onGameStart            +=  onGameStart;
        Game.onGamePause            +=  onGamePause;
        Game.onGameResume           +=  onGameResume;
        Game.onGameOver             +=  onGameEnd;
        Game.onGameWon              +=  onGameEnd;

        DaInput.onLevelButtonDown   +=  OnButtonDown;
        DaInput.onLevelButton       +=  OnButton;
        DaInput.onLevelButtonUp     +=  OnButtonUp;

    }

    void OnDisable()
    {
        Game.onGameStart            -=  onGameStart;
        Game.onGamePause            -=  onGamePause;
        Game.onGameResume           -=  onGameResume;
        Game.onGameOver             -=  onGameEnd;
        Game.onGameWon              -=  onGameEnd;

        DaInput.onLevelButtonDown   -=  OnButtonDown;
        DaInput.onLevelButton       -=  OnButton;
        DaInput.onLevelButtonUp     -=  OnButtonUp;
    }

    void onGameStart()
    {
        play    =   true;
    }

    void onGameEnd()
    {
        play    =   false;
    }

    void onGamePause()
    {
        play    =   false;
    }

    void onGameResume()
    {
        play    =   true;
    }


	void Update () 
    {
        if (!play)
        {
            return;
        }
    }

    void OnButtonDown( int button )
    {
        if( !play )
        {
            return;
        }

        // A different base is selected only if canUserSelect allows, replacing any earlier
        // selection; a base that refuses leaves base_hit false, so the press falls through to a
        // camera drag.
        Base hitBase = TraceForBase();
        
        if (hitBase != null)
        {
            if (hitBase != selected_base)
            {
                if (hitBase.canUserSelect())
                {
                    if (selected_base != null)
                    {
                        selected_base.UnSelect();
                        selected_base = null;
                    }

                    selected_base = hitBase;
                    hitBase.Select();

                    base_hit = true;
                }
                
            }
            else
            {
                // Pressing the already selected base keeps it and marks the press as a base hit.
                base_hit = true;
            }
        }


        // A press not claimed by a base drops the selection and starts a drag anchored at the
        // pointer.
        if (!base_hit)
        {
            if (selected_base != null)
            {
                selected_base.UnSelect();
                selected_base = null;
            }
            grabbed = true;
            grab_pos = MouseToWorld();
        }


    }

    void OnButton( int button )
    {
        if (!play)
        {
            return;
        }

        // Pointer movement as a screen fraction is reversed and multiplied by 8: dragging right by
        // 10% of the width adds -0.8 to velocity.x.
        if (grabbed)
        {
            Vector3 pos = MouseToWorld();
            Vector3 slide = (grab_pos - pos) * 8f;

            velocity += slide;


            grab_pos = pos;
        }
        else
        {
            Base hitBase = TraceForBase();
            Vector3 target_point = Vector3.zero;

            // Default aim point is where the pointer ray meets the y = 0 ground plane; it stays at
            // the origin if the ray misses.
            Plane GroundPlane = new Plane(Vector3.up, 0);

            float enterGround;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);


            if (GroundPlane.Raycast(ray, out enterGround))
            {
                target_point = ray.GetPoint(enterGround);
            }

            // Within 10% of a viewport edge, speed grows linearly to 0.1 per frame at the edge. At
            // vp.x 0.05 the left branch subtracts (1 - 0.5) * 0.1 = 0.05 from velocity.x; top and
            // bottom edges pan along z.
            Vector3 vp = Camera.main.ScreenToViewportPoint(Input.mousePosition);

            if (vp.x < 0.1f)
            {
                velocity.x -= (1.0f - Mathf.InverseLerp(0.0f,0.1f,vp.x)) * 0.1f;
            }

            if (vp.x > 0.9f)
            {
                velocity.x += Mathf.InverseLerp(0.9f, 1, vp.x) * 0.1f;
            }

            if (vp.y < 0.1f)
            {
                velocity.z -= (1.0f - Mathf.InverseLerp(0.0f, 0.1f, vp.y)) * 0.1f;
            }

            if (vp.y > 0.9f)
            {
                velocity.z += Mathf.InverseLerp(0.9f, 1, vp.y) * 0.1f;
            }

            // With a selection and the pointer over another base, the marker is shown on first
            // entry only, so the sound plays once, and the aim snaps to that base's _Gate; over
            // the selected base or empty ground the marker is hidden.
            if (hitBase != null && selected_base != null)
            {

                if (hitBase != selected_base)
                {
                    if (!Commons._Singleton.GetTargetMarker().activeSelf)
                    {
                        GameObject targeter = Commons._Singleton.GetTargetMarker();
                        targeter.SetActive(true);
                        Sfx.singleton.PlayTargetShow();

                        targeter.transform.position = hitBase.transform.position;
                    }

                    target_point = hitBase._Gate.position;
                }
                else
                {
                    Commons._Singleton.GetTargetMarker().SetActive(false);

                }

            }
            else
            {
                Commons._Singleton.GetTargetMarker().SetActive(false); 
            }

            // The preview follows the pointer only for presses that began on a base; a drag never
            // draws it.
            if (base_hit)
            {
                MovePath.singleton.UpdatePath(target_point);
            }

        }

    }

    void OnButtonUp( int button )
    {
        if (!play)
        {
            return;
        }

        // Flags are reset before the release is handled; because the play check returns first, a
        // release while play is false leaves grabbed and base_hit set.
        grabbed     =   false;

        base_hit     =   false;

        if (selected_base != null)
        {

            // Release on another base raises onPlayerSendTroops before SendTroops, then ends the
            // selection; on the same base it raises onBaseClicked and keeps the selection; on
            // empty space it drops the selection. The marker is hidden whenever the selection
            // ends.
            Base hitBase = TraceForBase();

            if (hitBase != null)
            {
                if (hitBase != selected_base)
                {
                    if (Game.onPlayerSendTroops != null)
                    {
                        Game.onPlayerSendTroops();
                    }

                    selected_base.SendTroops(hitBase);
                    selected_base.UnSelect();
                    selected_base = null;
                    Commons._Singleton.GetTargetMarker().SetActive(false);
                }
                else
                {
                    if (Game.onBaseClicked != null)
                    {
                        Game.onBaseClicked(selected_base);
                    }
                }
            }
            else
            {
                selected_base.UnSelect();
                selected_base = null;
                Commons._Singleton.GetTargetMarker().SetActive(false);
            }
        }

        // The path is hidden on every release, whatever happened to the selection.
        MovePath.singleton.HidePath();
    }

    void LateUpdate()
    {
        if (!play)
        {
            return;
        }
        // Velocity is capped at magnitude 3, moves the target by 1.2 times itself, then loses 10%
        // per frame; a single 3-unit push moves the target about 3.6 / 0.1 = 36 units before
        // falling under the 0.01 cutoff.
        if (velocity.magnitude > 0.01f)
        {

            velocity = Vector3.ClampMagnitude(velocity, 3f);
            CameraControl.singleton.Target += (velocity * 1.2f);
            velocity *= 0.9f;
        }
    }

    /// <summary>
    /// Casts from the main camera through the pointer up to 1000 units; only the first hit counts,
    /// so a collider in front hides a base, and the Base must sit on the hit transform's own
    /// GameObject.
    /// </summary>
    Base TraceForBase()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000f))
        {
            Base hitBase = hit.transform.gameObject.GetComponent<Base>();

            if (hitBase != null)
            {
                return hitBase;
            }

        }

        return null;

    }

    /// <summary>
    /// Returns screen fractions, not world coordinates: x and z hold pointer x / width and y /
    /// height, with y always 1. On an 800-pixel-wide screen, pointer x 400 gives 0.5.
    /// </summary>
    Vector3 MouseToWorld()
    {
        Vector3 pos = screen_size;
        pos.x *= Input.mousePosition.x;
        pos.z *= Input.mousePosition.y;
        return pos;
    }

    /// <summary>
    /// Unprojects a screen point through the GUI camera at depth 1, ignoring the input z.
    /// </summary>
    public Vector3 getScreen2World(Vector3 screen_pos)
    {
        Vector3 pos = screen_pos;
        pos.z = 1.0f;
        return GUICamera.ScreenToWorldPoint(pos);
    }

    /// <summary>
    /// Projects through the main camera to pixels, then back through the GUI camera at the given
    /// depth, so a HUD object placed there appears over the world point.
    /// </summary>
    public Vector3 getWorld2HUD(Vector3 world_pos, float depth = 1.0f)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(world_pos);
        pos.z = depth;        
        pos = GUICamera.ScreenToWorldPoint(pos);    
        return pos;     
    }



}
