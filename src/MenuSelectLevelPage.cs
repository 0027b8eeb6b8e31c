/*
 * Shows the level selector, which holds several sub-pages of level buttons; the shown sub-page is
 * remembered in PlayerPrefs under "SelectorPage". Open fades the frame in, and only when that
 * tween ends does the page listen for clicks and keys and enable its buttons. A level click stores
 * the level id and closes with a fade to black that ends by loading that level's scene. Escape
 * fades the frame out and reopens the title page. close_reason carries the choice from Close to
 * onCloseComplete, so it must be set before Close is called.
 */
using UnityEngine;

public class MenuSelectLevelPage : GUIPage
{
    public GUIVisualElement _MainRamka;
    public GUIVisualElement _NextButton;
    public GUIVisualElement _PrevButton;
    public GUIVisualElement _PlayButton;
    public GUIVisualElement _Fader;
    public GameObject[] Pages;

    GoTweenFlow flow;
    int selected_level_id;
    LevelButton[] level_buttons;
    eButtonID close_reason;
	bool pages_enabled;
	int current_page;

    void Start()
    {
        current_page = PlayerPrefs.GetInt("SelectorPage", 0);
		
		// The true argument includes inactive children, so buttons on hidden sub-pages are found
		// too.
		level_buttons = (_MainRamka.gameObject.GetComponentsInChildren<LevelButton>(true));
        pages_enabled = true;

        if (SaveGame.getLevelStatus(7) == eLevelStatus.unlocking)
        {
            current_page = 1;
            PlayerPrefs.SetInt("SelectorPage", 1);
        }

        // This is checked after level 7, so when both levels are unlocking, sub-page 2 wins.
        if (SaveGame.getLevelStatus(13) == eLevelStatus.unlocking)
        {
            current_page = 2;
            PlayerPrefs.SetInt("SelectorPage", 2);
        }

        UpdatePageArrows();
		UpdatePage();
    }

    void OnEnable()
    {
        // These are hooked while the page is enabled and removed in OnDisable, so a disabled page
        // does not react to the opening and closing events.
        onOpeningDone += onOpenComplete;
        onClosingDone += onCloseComplete;
    }

    void OnDisable()
    {
        onOpeningDone -= onOpenComplete;
        onClosingDone -= onCloseComplete;
    }

    void OnButton(eButtonID button, GameObject sender)
    {
        if (button == eButtonID.LevelSelector)
        {
            LevelButton level_button = sender.GetComponent<LevelButton>();
            if (level_button)
            {
                selected_level_id = level_button._LevelID;
                close_reason = eButtonID.LevelSelector;
                Close();
            }
        }

		if (button == eButtonID.PrevLevel)
		{
			current_page--;
			current_page = Mathf.Clamp(current_page, 0, Pages.Length);
			PlayerPrefs.SetInt("SelectorPage", current_page);
			UpdatePageArrows();
            UpdatePage();
		}

		if (button == eButtonID.NextLevel)
		{
			current_page++;
			current_page = Mathf.Clamp(current_page, 0, Pages.Length);
			PlayerPrefs.SetInt("SelectorPage", current_page);
			UpdatePageArrows();
            UpdatePage();
		}
		
        if (button == eButtonID.RedLogo)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=BrireTra");
        }
    }

    void OnKey(KeyCode key)
    {
        if (key == KeyCode.Escape)
        {
            close_reason = eButtonID.ExitStartScreen;
            Close();
        }
    }

    public override void Open()
    {
        base.Open();

        _MainRamka.Alpha = 0;

        flow = new GoTweenFlow();
        flow.id = 7;
        
        flow.insert(0.1f, new GoTween(_MainRamka, 0.5f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType( GoEaseType.SineInOut)));

        flow.setOnCompleteHandler((f) =>
        {
            if (onOpeningDone != null)
                onOpeningDone();
        });

        flow.play();

        Sfx.singleton.PlayMenuOpen();
    }

    void onOpenComplete()
    {
        // Input is subscribed only here, after the fade-in finishes, so clicks during the
        // animation are not handled.
        MenuMenuSystem.singleton.onClickButton += OnButton;
        MenuMenuSystem.singleton.onKeyButton += OnKey;

        EnableButtons();

        flow.destroy();

        // Forwards the page's opening signal to every level button that has a handler.
        for (int l = 0; l != level_buttons.Length; l++ )
            if (level_buttons[l].onOpeningDone != null)
                level_buttons[l].onOpeningDone();
    }

    public override void Close()
    {
        // Any other close_reason leaves the page open and does nothing.
        if (close_reason == eButtonID.LevelSelector)
            CloseScene();

        if (close_reason == eButtonID.ExitStartScreen)
            ClosePage();
    }

    void CloseScene()
    {
        // These are unhooked first, so a second click or key press during the fade cannot close
        // the page again.
        MenuMenuSystem.singleton.onClickButton -= OnButton;
        MenuMenuSystem.singleton.onKeyButton -= OnKey;

        DisableButtons();

        base.Close();

        // The fader is activated at alpha 0 and brought to 1 over 0.4 s, covering the screen
        // before the scene changes.
        _Fader.gameObject.SetActive(true);
        _Fader.Alpha = 0;

        flow = new GoTweenFlow();
        flow.id = 6;

        flow.insert(0, new GoTween(_Fader, 0.4f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.Linear)));

        

        flow.setOnCompleteHandler((f) =>
        {
            if (onClosingDone != null)
                onClosingDone();
        });

        flow.play();

        MusicManager.singleton.FadeOut();
        Sfx.singleton.PlayMenuClose();
    }

    void ClosePage()
    {
        MenuMenuSystem.singleton.onClickButton -= OnButton;
        MenuMenuSystem.singleton.onKeyButton -= OnKey;

        DisableButtons();
        base.Close();

        flow = new GoTweenFlow();
        flow.id = 6;

        flow.insert(0.1f, new GoTween(_MainRamka, 0.5f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.SineInOut)));

        flow.setOnCompleteHandler((f) =>
        {
            if (onClosingDone != null)
                onClosingDone();
        });

        flow.play();

        Sfx.singleton.PlayMenuClose();
    }

    void onCloseComplete()
    {
        if (close_reason == eButtonID.LevelSelector)
        {
            flow.destroy();

            if (GoogleAnalytics.instance)
                GoogleAnalytics.instance.LogScreen("Load Level"+ selected_level_id.ToString());
            
            // The scene name is built from the id, so level 5 loads "Level5", and a scene with
            // that name must be in the build.
            Application.LoadLevel( "Level"+selected_level_id.ToString() );
        }

        if (close_reason == eButtonID.ExitStartScreen)
        {
            flow.destroy();
            MenuMenuSystem.singleton.OpenPage(MenuMenuSystem.singleton.TitlePage);
        }
    }

    void UpdatePage()
    {
        for (int i = 0; i != Pages.Length; i++)
            Pages[i].SetActive(false);

        Pages[current_page].SetActive(true); 
    }

	/// <summary>
	/// Sets arrow visibility for sub-pages 0, 1 and 2 only: the first hides Prev and the last hides
	/// Next, while other values leave the arrows as they are. Both click components are re-enabled
	/// in every case.
	/// </summary>
	void UpdatePageArrows()
	{
        if (pages_enabled)
        {
            if (current_page == 0)
            {
                _PrevButton.gameObject.SetActive(false);
                _NextButton.gameObject.SetActive(true);
            }

            if (current_page == 1)
            {
                _PrevButton.gameObject.SetActive(true);
                _NextButton.gameObject.SetActive(true);
            }

            if (current_page == 2)
            {
                _PrevButton.gameObject.SetActive(true);
                _NextButton.gameObject.SetActive(false);
            }
        }
        else
        {
            _PrevButton.gameObject.SetActive(false);
            _NextButton.gameObject.SetActive(false);
        }

        _PrevButton.GetComponent<ClickButton>().enabled = true;
        _NextButton.GetComponent<ClickButton>().enabled = true;
    }
}
