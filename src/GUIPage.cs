/*
 * Base for GUI pages: it tracks an open or close state and toggles the ClickButton components
 * under the page. Subclasses override Open and Close, call the base version to set the state, and
 * raise onOpeningDone or onClosingDone themselves when their animation ends.
 */
using System;
using UnityEngine;

public class GUIPage : MonoBehaviour
{
    public Action<eButtonID> onGUIButtonCallback;
    public Action onOpeningDone;
    public Action onClosingDone;
    
    public enum ePageState
    {
        Opening,
        Open,
        Closing,
        Closed
    }
    ePageState state;
    
    void Awake()
    {
        // Buttons are disabled in Awake, before any Start runs, so a page cannot be clicked until
        // a subclass enables them.
        DisableButtons();
    }
    
    void Start()
    {
        state = ePageState.Closed;
    }

    public void RegisterPage()
    {
        
    }

    public virtual void Open()
    {
        state = ePageState.Opening;
    }

    public virtual void Close()
    {
        state = ePageState.Closing;
    }
    
    protected void EnableButtons()
    {
        // The search includes inactive children, but the activeSelf check means only buttons whose
        // own object is active change state.
        ClickButton[] butts = GetComponentsInChildren<ClickButton>(true);

        if (butts != null)
        {
            for (int i = 0; i != butts.Length; ++i)
            {
                if (butts[i].gameObject.activeSelf)
                {
                    butts[i].enabled = true;
                }
            }
        }
    }
    
    protected void DisableButtons()
    {
        ClickButton[] butts = GetComponentsInChildren<ClickButton>(true);

        if (butts != null)
        {
            for (int i = 0; i != butts.Length; ++i)
            {
                if (butts[i].gameObject.activeSelf)
                {
                    butts[i].enabled = false;
                }
            }
        }
    }
}
