/*
 * Shows the pause box over the game and handles resume, restart and exit to menu. Open switches
 * the game to Pause mode and fades the box in, and only after that fade are button and key
 * handlers attached. Each action stores its button in close_reason before calling Close.
 * onCloseComplete then either reopens the game page or fades in a full-screen fader, after which
 * onFaderDone loads the next scene.
 */
using UnityEngine;

public class PausePage : GUIPage
{
	private GoTweenFlow flow;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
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
		if (button == eButtonID.ResumeGame)
		{
			close_reason = eButtonID.ResumeGame;
			Close();
		}
		if (button == eButtonID.RestartGame)
		{
			close_reason = eButtonID.RestartGame;
			Close();
		}
		if (button == eButtonID.ExitToMenu)
		{
			ExitToMenu();
		}

	}

	void OnKey(KeyCode key)
	{
		if (key == KeyCode.Escape)
			ExitToMenu();
	}

	void ExitToMenu()
	{
		// Stored before the scene change that onFaderDone makes.
		SaveGame.MainMenuStartStatus = eMainMenuStatus.levelSelector;
		close_reason = eButtonID.ExitToMenu;
		Close();
	}

	/// <summary>
	/// Holds the button that started the close. It is read when the box fade ends and again when
	/// the fader fade ends.
	/// </summary>
	eButtonID close_reason;

	public GUIVisualElement _Fader;
	public GUIVisualElement _BoxBkg;

	public override void Open()
	{
		_BoxBkg.Alpha = 0;

		Game.singleton.SwitchMode(eGameMode.Pause);

		flow = new GoTweenFlow();
		flow.id = 17;

		flow.insert(0.0f, new GoTween(_BoxBkg, 0.4f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));

		flow.setOnCompleteHandler((f) =>
		{
			if (onOpeningDone != null)
			onOpeningDone();
		});

		flow.autoRemoveOnComplete = true;
		
		flow.play();

		Sfx.singleton.PlayMenuOpen();
	}

	void onOpenComplete()
	{
		GameMenuSystem.singleton.onClickButton += OnButton;
		GameMenuSystem.singleton.onKeyButton += OnKey;
		EnableButtons();
	}

	public override void Close()
	{
		DisableButtons();

		GameMenuSystem.singleton.onClickButton -= OnButton;
		GameMenuSystem.singleton.onKeyButton -= OnKey;

		flow = new GoTweenFlow();
		flow.id = 16;

		flow.insert(0.0f, new GoTween(_BoxBkg, 0.2f, (new GoTweenConfig().floatProp("Alpha", 0.0f).setEaseType(GoEaseType.Linear))));
				
		flow.setOnCompleteHandler((f) =>
		{
			if (onClosingDone != null)
				onClosingDone();
		});

		flow.autoRemoveOnComplete = true;

		flow.play();

		Sfx.singleton.PlayMenuClose();
	}

	void onCloseComplete()
	{
		if (close_reason == eButtonID.ResumeGame)
		{
			GameMenuSystem.singleton.OpenPage(GameMenuSystem.singleton.GamePage);
			// The mode is set to Game right away here, as well as by GamePage at the end of its
			// own fade-in.
			Game.singleton.SwitchMode(eGameMode.Game);
		}
		if (close_reason == eButtonID.ExitToMenu || close_reason == eButtonID.RestartGame)
		{
			// The fader starts active at zero alpha and reaches full over 0.4 s while the music
			// fades out. onFaderDone then changes the scene.
			_Fader.gameObject.SetActive(true);
			_Fader.Alpha = 0;

			flow = new GoTweenFlow();
			flow.id = 15;

			flow.insert(0.0f, new GoTween(_Fader, 0.4f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));

			flow.setOnCompleteHandler((f) =>
			{
				onFaderDone();
			});

			flow.autoRemoveOnComplete = true;

			flow.play();

			MusicManager.singleton.FadeOut();
		}
	}

	void onFaderDone()
	{
		if (close_reason == eButtonID.ExitToMenu)
			Application.LoadLevel("Menu");
		// For example, LevelID 3 loads the scene named Level3.
		if (close_reason == eButtonID.RestartGame)
			Application.LoadLevel("Level" + Game.singleton.LevelID);
	}
}
