/*
 * Acts as a scene-wide menu hub. PrepareAwake registers this instance in the static singleton and
 * caches every IconGlueMaster found at that moment. The page methods then clear UpdateMe on all
 * cached glues and set it again only for the glue on the target page. Clicks and the Escape key
 * are not handled here but passed to whatever delegates subscribers have attached.
 */
using System;

using UnityEngine;

public class MenuSystem : MonoBehaviour {
    // ###############################################
    // ###                Singleton                ###
    // ###############################################
    public static MenuSystem singleton;
    // ==END==

    //$ MenuSystem will perform panels switching algorithm. In a depend on currently showed panel, Input will be catched.
    // ##############################################
    // ###             Public Variables           ###
    // ##############################################
    public Camera GUICamera;
    // ==END==

    // ###############################################
    // ###             Private Variables           ###
    // ###############################################
    private IconGlueMaster [] glue_pages;
    /// <summary>
    /// Set by both page-switching methods; it stays null until one of them runs.
    /// </summary>
    private GUIPage current_page;
    // ==END==

    // ###############################################
    // ###                  Events                 ###
    // ###############################################
    public Action<eButtonID, GameObject> onClickButton;
    public Action<KeyCode> onKeyButton;
    public Action onUpdate; // the MenuSystem has execution priority
    // ==END==

    //$ Behaviour
    //$ Methods

    // ##############################################
    // ###                  Public                ###
    // ##############################################
    //$ Preparing and caching of dependent scripts
    public void PrepareAwake () {
        // Must run before OpenPage or SwitchPageInstant, because glue_pages is null until then and
        // the loop in DisableGlues would throw.
        singleton = this;

        // The untyped result is copied once into a typed array, so later page switches loop over
        // this cache instead of searching the scene again.
        UnityEngine.Object[] objects = GameObject.FindObjectsOfType(typeof(IconGlueMaster));
        glue_pages = new IconGlueMaster [objects.Length];
        for (int i = 0; i != objects.Length; ++i) {
            glue_pages[i] = (IconGlueMaster)objects [i];
        }
    }
    virtual public void Update () {
        // onUpdate fires before the Escape check in each frame.
        if (onUpdate != null)
            onUpdate();

        // Escape is the only key polled here; it goes to onKeyButton and is dropped when nothing
        // is subscribed.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (onKeyButton != null) {
                onKeyButton(KeyCode.Escape);
            }
        }
    }

    //$ Switching UI
    virtual public void OnClickButton (eButtonID button, GameObject sender) {
        if (onClickButton != null) {
            onClickButton (button, sender);
        }
    }
    public void OpenPage (GUIPage page) {
        DisableGlues();
        EnablePageGlue(page);
        
        current_page = page;
        // Unlike SwitchPageInstant, this also calls the page's own Open, after the glue flags and
        // current_page are already set.
        page.Open();
    }
    public void SwitchPageInstant (GUIPage page) {
        DisableGlues();
        EnablePageGlue(page);

        current_page = page;
    }
    // ==END==

    // ==END==

    // ##############################################
    // ###                 Private                ###
    // ##############################################
    private void EnablePageGlue (GUIPage page) {
        // A page without an IconGlueMaster leaves every cached glue disabled, since DisableGlues
        // has just cleared them all.
        IconGlueMaster glue = page.GetComponent<IconGlueMaster> ();
        if (glue) {
            glue.UpdateMe = true;
        }
    }
    private void DisableGlues () {
        for (int i = 0; i != glue_pages.Length; ++i) {
            glue_pages[i].UpdateMe = false;
        }
    }
    // ==END==

    // ==END==
}
