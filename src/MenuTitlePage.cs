/*
 * Runs the title screen: it fades the logo in and pops the start button up, and waits for input
 * once the tween ends. On Start it fades both out and hands over to the level selector page, while
 * Escape instead fades to black and quits the application.
 */
using UnityEngine;

public class MenuTitlePage : GUIPage
{
    public GUIVisualElement _Logo;
    public GUIVisualElement _Fader;
    public GUIVisualElement _StartButton;
    public GUIVisualElement _ValvoRoLogo;

    GoTweenFlow flow;
	
	/// <summary>
	/// Because this is static, it stays false across scene reloads, and the fade from black plays
	/// only on the first opening in a run.
	/// </summary>
	static bool first_time = true;

    void Awake()
    {
    }

    void OnEnable()
    {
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
        if (button == eButtonID.StartGame)
            Close();
			
        if (button == eButtonID.RedLogo)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=BrireTra");
        }
    }

    void OnKey(KeyCode key)
    {
        if (key == KeyCode.Escape)
            ExitGame();
    }

    public override void Open()
    {
        base.Open();

        if (first_time)
        {
            _Fader.gameObject.SetActive(true);
            _Fader.Alpha = 1;
        }
        _StartButton.Alpha = 0;
        _StartButton.transform.localScale = _StartButton.orginal_scale * 0.5f;

        _Logo.Alpha = 0;
        
        flow = new GoTweenFlow();
        flow.id = 5;

        // Timeline: fader from 0 to 1.2 s, logo from 0 to 1 s, button alpha from 1 to 1.3 s, and
        // button scale from half size back to orginal_scale from 1.05 to 1.4 s, with BackOut
        // giving a slight overshoot.
        if (first_time)
            flow.insert(0, new GoTween(_Fader, 1.2f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.Linear)));
        flow.insert(0f, new GoTween(_Logo, 1f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.CubicInOut)));

        flow.insert(1f, new GoTween(_StartButton, 0.3f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.SineInOut)));
        flow.insert(1.05f, new GoTween(_StartButton.transform, 0.35f, new GoTweenConfig().scale(_StartButton.orginal_scale).setEaseType(GoEaseType.BackOut)));

        flow.setOnCompleteHandler((f) =>
        {
            if (onOpeningDone != null)
                onOpeningDone();
        });

        flow.play();

		first_time = false;
    }

    /// <summary>
    /// Listening starts only after the intro ends, so a click during it does nothing.
    /// </summary>
    void onOpenComplete()
    {
        flow.destroy();
        MenuMenuSystem.singleton.onClickButton += OnButton;
        MenuMenuSystem.singleton.onKeyButton += OnKey;

        EnableButtons();
    }

    public override void Close()
    {
        MenuMenuSystem.singleton.onClickButton -= OnButton;
        MenuMenuSystem.singleton.onKeyButton -= OnKey;

        DisableButtons();

        base.Close();
        
        flow = new GoTweenFlow();
        flow.id = 4;

        flow.insert(0f, new GoTween(_Logo, 0.5f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.CubicInOut)));

        flow.insert(0f, new GoTween(_StartButton, 0.5f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.CubicInOut)));

        flow.setOnCompleteHandler((f) =>
        {
            if (onClosingDone != null)
                onClosingDone();
        });

        flow.play();
    }

    void onCloseComplete()
    {
        flow.destroy();
        MenuMenuSystem.singleton.OpenPage(MenuMenuSystem.singleton.SelectLevelPage);
    }

    void ExitGame()
    {
        // Input is unhooked so repeated Escape presses do not start another exit fade.
        MenuMenuSystem.singleton.onClickButton -= OnButton;
        MenuMenuSystem.singleton.onKeyButton -= OnKey;

        // A small non-zero alpha and an enabled renderer make the fader visible at once; it then
        // reaches full cover in 0.5 s before Application.Quit runs.
        _Fader.Alpha = 0.02f;
        _Fader.renderer.enabled = true;

        flow = new GoTweenFlow();
        flow.insert(0, new GoTween(_Fader, 0.5f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.Linear)));

        flow.setOnCompleteHandler((f) =>
        {
            Application.Quit();
        });

        flow.play();
    }
}
