/*
 * Runs the in-game HUD page: it fades in the troop bar background and the pause button, passes
 * game events on to the troop bars and the upgrade menu, and opens the pause or won page when it
 * closes. Open and Close each build a tween flow whose completion fires onOpeningDone or
 * onClosingDone, which OnEnable hooks to onOpenComplete and onCloseComplete.
 */
using UnityEngine;

public class GamePage : GUIPage
{
	public enum eCloseReason
	{
		PausePressed,
		GameWon,
		GameLost,
	}

	// Use this for initialization
	void Start () 
	{
	}

	public GUIVisualElement _PauseButton;
	public GUIVisualElement _TroopsBarBkg;
	public TroopsBars _TroopsBar;
	public UpgradeMenu _UpgradeMenu;

	private GoTweenFlow flow;
	private bool bars_created;
	/// <summary>
	/// Set by EvGameWon and OnButton just before Close, then read by onCloseComplete after the
	/// fade-out to choose the next page.
	/// </summary>
	private eCloseReason close_reason;

	/// <summary>
	/// Open calls this on every opening, but the guard lets the body run only once per instance.
	/// The body refreshes the background's child list and then pushes the current troop counts to
	/// the bars.
	/// </summary>
	void CreateBars()
	{
		if (bars_created)
			return;
		bars_created = true;

		_TroopsBarBkg.UpdateChildArray();

		EvOnTroopsChanged();
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable, so an inactive page receives no game events.
	/// </summary>
	void OnEnable()
	{
		onOpeningDone += onOpenComplete;
		onClosingDone += onCloseComplete;

		Game.onTroopsChanged += EvOnTroopsChanged;

		Game.onBaseClicked += EventBaseClicked;
		Game.onBaseUnselected += EventBaseUnselected;
		Game.onGameWon += EvGameWon;
		Game.onPathActivated += EventPathActivated;
	}

	void OnDisable()
	{
		onOpeningDone -= onOpenComplete;
		onClosingDone -= onCloseComplete;

		Game.onTroopsChanged -= EvOnTroopsChanged;
		Game.onBaseClicked -= EventBaseClicked;
		Game.onBaseUnselected -= EventBaseUnselected;
		Game.onGameWon -= EvGameWon;
		Game.onPathActivated -= EventPathActivated;
	}

	void EvGameWon()
	{
		close_reason = eCloseReason.GameWon;
		Close();
	}

	public void EventBaseClicked(Base _base)
	{
		_UpgradeMenu.gameObject.SetActive(true);
		_UpgradeMenu.BaseClicked(_base);
	}

	public void EventBaseUnselected(Base _base)
	{
		_UpgradeMenu.BaseUnselected(_base);
	}

	public void EventPathActivated()
	{
		_UpgradeMenu.PathActivated();
	}

	void EvOnTroopsChanged()
	{
		// Passes RaceTroopsNo entries 1, 3 and 2, in that order, each plus one. For example,
		// values 0, 5 and 2 at indices 1, 2 and 3 reach UpdateBars as 1, 3 and 6.
		_TroopsBar.UpdateBars(Game.singleton.RaceTroopsNo[1] + 1, Game.singleton.RaceTroopsNo[3] + 1, Game.singleton.RaceTroopsNo[2] + 1);
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnButton(eButtonID button, GameObject sender)
	{
		if (button == eButtonID.PauseGame)
		{
			close_reason = eCloseReason.PausePressed;
			Close();
		}
	}

	void OnKey(KeyCode key)
	{
		if (key == KeyCode.Escape)
		{
			Game.singleton.SwitchMode(eGameMode.GameWon);
		}
	}

	public override void Open()
	{
		CreateBars();

		_PauseButton.Alpha = 0;
		_TroopsBarBkg.Alpha = 0;

		flow = new GoTweenFlow();
		flow.id = 3;

		// Both elements start at zero alpha. The background fades in from 0 s and the pause button
		// from 0.2 s, each over 0.4 s, so the opening ends at 0.6 s.
		flow.insert(0.0f, new GoTween(_TroopsBarBkg, 0.4f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));
		flow.insert(0.2f, new GoTween(_PauseButton, 0.4f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));

		flow.setOnCompleteHandler((f) =>
		{
			if (onOpeningDone != null)
				onOpeningDone();
		});

		flow.play();
	}

	void onOpenComplete()
	{
		// Input handlers are attached, and the mode is set to Game, only after the fade-in ends.
		GameMenuSystem.singleton.onClickButton += OnButton;
		GameMenuSystem.singleton.onKeyButton += OnKey;

		flow.destroy();

		Game.singleton.SwitchMode(eGameMode.Game);

		EnableButtons();
	}

	public override void Close()
	{
		// Buttons and input handlers are removed before the fade-out, so no click or key reaches
		// the page while it closes.
		DisableButtons();

		GameMenuSystem.singleton.onClickButton -= OnButton;
		GameMenuSystem.singleton.onKeyButton -= OnKey;

		flow = new GoTweenFlow();
		flow.id = 2;

		flow.insert(0.0f, new GoTween(_TroopsBarBkg, 0.2f, (new GoTweenConfig().floatProp("Alpha", 0.0f).setEaseType(GoEaseType.Linear))));
		flow.insert(0.2f, new GoTween(_PauseButton, 0.2f, (new GoTweenConfig().floatProp("Alpha", 0.0f).setEaseType(GoEaseType.Linear))));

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

		// Only PausePressed and GameWon lead to another page.
		if (close_reason == eCloseReason.PausePressed)
		{
			GameMenuSystem.singleton.OpenPage(GameMenuSystem.singleton.PausePage);
		}

		if (close_reason == eCloseReason.GameWon)
		{
			GameMenuSystem.singleton.OpenPage(GameMenuSystem.singleton.GameWonPage);
		}
	}
}
