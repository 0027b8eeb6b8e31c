/*
 * Turns left mouse button state into two tiers of static events each frame. GUI events fire first,
 * and a GUI listener can call EatButton to suppress the level events for that same frame.
 */
using UnityEngine;
using System;

public class DaInput:MonoBehaviour
{
    public static DaInput singleton;

    public static Action<int> onGUIButtonDown;
    public static Action<int> onGUIButton;
    public static Action<int> onGUIButtonUp;

    public static Action<int> onLevelButtonDown; 
    public static Action<int> onLevelButton;
    public static Action<int> onLevelButtonUp; 

    // Use this for initialization
    void Awake()
    {
        singleton = this;
    }

    bool eat_button;

    public void EatButton()
    {
        eat_button = true;
    }

    void Update()
    {
        // The flag is reset at the start of every Update, so a consumed press blocks level events
        // for one frame only.
        eat_button=false;

        if(Input.GetMouseButtonDown(0)&&onGUIButtonDown!=null){
            onGUIButtonDown(0);
        }

        if (Input.GetMouseButton(0) && onGUIButton != null)
        {
            onGUIButton(0);
        }

        if (Input.GetMouseButtonUp(0) && onGUIButtonUp != null)
        {
            onGUIButtonUp(0);
        }

        // This works because the GUI handlers above run synchronously and can set eat_button
        // before this check; only button 0 is read.
        if(!eat_button){
            if (Input.GetMouseButtonDown(0) && onLevelButtonDown != null)
            {
                onLevelButtonDown(0);
            }
            
            if (Input.GetMouseButton(0) && onLevelButton != null)
            {
                onLevelButton(0);
            }
            
            if (Input.GetMouseButtonUp(0) && onLevelButtonUp != null)
            {
                onLevelButtonUp(0);
            }
        }
    }
}
