/*
 * Shows a panel for the selected base with its level bars, upgrade cost and troop cap. It fades in
 * on BaseClicked and fades out on BaseUnselected or PathActivated. selected_base is the shared
 * state: Show and the troop-change handler read it, and the callers of Hide clear it first. The
 * upgrade button is wired to OnGUIButton only after the fade-in finishes and unwired at the start
 * of Hide. Hide deactivates the GameObject when its fade ends, which also drops the troop-change
 * subscription through OnDisable.
 */
using UnityEngine;

public class UpgradeMenu : MonoBehaviour 
{
	public GameObject[] _LevelsBar;

	public ClickButton _UpgradeButton;

	public TextMesh _CostText;
	public TextMesh _UnitsText;

	private TextMesh[] cost_texts;
	private TextMesh[] units_texts;

	private GUIVisualElement visual_root;

	private Base selected_base;
	private GoTweenFlow flow;
	private GoTweenFlow bar_flow;

	// Use this for initialization
	void Start ()
	{
		// Cached with inactive children included. UpdateStatus and UpdateStatusFull give every
		// TextMesh under each root the same text.
		cost_texts = _CostText.gameObject.GetComponentsInChildren<TextMesh>(true);
		units_texts = _UnitsText.gameObject.GetComponentsInChildren<TextMesh>(true);

		visual_root = gameObject.GetComponent<GUIVisualElement>();
		visual_root.Alpha = 0;

		// Starts hidden and inactive. The game page's base-click handler activates it before
		// calling BaseClicked.
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Game.onTroopsChanged += EventUnitsChanged;
	
	}

	void OnDisable()
	{
		Game.onTroopsChanged -= EventUnitsChanged;
	}

	void OnGUIButton(eButtonID id, GameObject sender)
	{
		if (id == eButtonID.UpgradeButton)
			ShowNewBar();
	}

	public void BaseClicked(Base _base)
	{
		selected_base = _base;
		Show(false);
	}

	public void BaseUnselected(Base _base)
	{
		selected_base = null;
		Hide(false);
	}

	public void PathActivated()
	{
		selected_base = null;
		Hide(false);		
	}

	int next_bar_to_show;

	void EventUnitsChanged()
	{
		if (selected_base == null)
			return;
		
		// The last bar is the top level, so a base at _LevelsBar length minus 1 can't be upgraded and
		// gets the full view.
		if (selected_base._Level < _LevelsBar.Length-1)
			 UpdateStatus();
		else UpdateStatusFull();
	}

	/// <summary>
	/// Relies on selected_base being set, as BaseClicked does before calling it. With instant set
	/// to true, only the starting alpha jumps to 1; the fade flow still runs.
	/// </summary>
	public void Show(bool instant)
	{
		if (instant)
			visual_root.Alpha = 1;

		UpdateStatusBar();

		if (selected_base._Level < _LevelsBar.Length-1)
			UpdateStatus();
		else UpdateStatusFull();
		
		// Any running show or hide flow is destroyed first, so the earlier fade stops driving the
		// alpha.
		if (flow != null)
			flow.destroy();
		
		flow = new GoTweenFlow();
		flow.id = 11;
		
		flow.insert(0.0f, new GoTween(visual_root, 0.2f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));

		flow.setOnCompleteHandler((f) =>
		{
			flow.destroy();
			_UpgradeButton.enabled = true;
			GameMenuSystem.singleton.onClickButton += OnGUIButton;
		});
		
		flow.play();
	}

	public void Hide(bool instant)
	{
		if (instant)
			visual_root.Alpha = 0;

		// A running bar reveal is stopped and the button is disabled before the fade-out begins.
		if (bar_flow != null)
			bar_flow.destroy();

		GameMenuSystem.singleton.onClickButton -= OnGUIButton;

		_UpgradeButton.enabled = false;

		if (flow != null)
			flow.destroy();

		flow = new GoTweenFlow();
		flow.id = 10;
		
		flow.insert(0.0f, new GoTween(visual_root, 0.2f, (new GoTweenConfig().floatProp("Alpha", 0.0f).setEaseType(GoEaseType.Linear))));
		
		flow.setOnCompleteHandler((f) =>
		{
			flow.destroy();
			gameObject.SetActive(false);
		});
		
		flow.play();
	}

	/// <summary>
	/// Reveals at most one bar per press, and only once _Level has passed the bars already shown.
	/// After Show at level 1, bars 0 and 1 are visible and next_bar_to_show is 2, so a press does
	/// nothing until _Level reaches 2. Then bar 2 scales from 0.1 to full size and the index
	/// becomes 3.
	/// </summary>
	void ShowNewBar()
	{
		if (next_bar_to_show <= selected_base._Level)
		{
			_LevelsBar[next_bar_to_show].SetActive(true);

			GUIVisualElement ve = _LevelsBar[next_bar_to_show].GetComponent<GUIVisualElement>();

			ve.transform.localScale = Vector3.one * 0.1f;
			ve.Alpha = 0;


			bar_flow = new GoTweenFlow();
			bar_flow.id = 9;
			
			bar_flow.insert(0.0f, new GoTween(ve, 0.3f, (new GoTweenConfig().floatProp("Alpha", 1.0f).setEaseType(GoEaseType.Linear))));
			bar_flow.insert(0.0f, new GoTween(ve.transform, 0.5f, (new GoTweenConfig().scale(Vector3.one,false).setEaseType(GoEaseType.ElasticOut))));

			bar_flow.play();

			next_bar_to_show++;
		}
	}

	void UpdateStatusBar()
	{
		// Bars up to and including _Level are shown; the rest are hidden. Every bar has its scale
		// reset to one, so no bar keeps a partial scale from an earlier reveal.
		for (int i = 0; i != _LevelsBar.Length; i++)
		{
			if (i <= selected_base._Level)
			{
				_LevelsBar[i].transform.localScale = Vector3.one;
				_LevelsBar[i].SetActive(true);
			}
			else
			{
				_LevelsBar[i].transform.localScale = Vector3.one;
				_LevelsBar[i].SetActive(false);
			}
		}
		
		next_bar_to_show = selected_base._Level + 1;
	}

	void UpdateStatusFull()
	{
		UnitLevel ul = selected_base.GetUpgradeLevel();
		
		// For a top-level base, the cost shows as dashes and the button is turned off.
		for (int i = 0; i != cost_texts.Length; i++)
			cost_texts[i].text = "--";

		for (int i = 0; i != units_texts.Length; i++)
			units_texts[i].text = ul.MaxTroops.ToString();
	
		_UpgradeButton.TurnOnOff(false);
	}

	void UpdateStatus()
	{
		UnitLevel ul = selected_base.GetUpgradeLevel();
		
		for (int i = 0; i != cost_texts.Length; i++)
			cost_texts[i].text = ul.UpgradePrice.ToString();
			
		for (int i = 0; i != units_texts.Length; i++)
			units_texts[i].text = ul.MaxTroops.ToString();
	
		// With an UpgradePrice of 10, a base with 10 troops keeps the button off and the cost in
		// the alert color, while 11 troops turn the button on.
		if (selected_base._Troops < ul.UpgradePrice + 1) // +1 se vuole lasciare una truppa all aferma nel no piu dell uomo normale 
		{
			_UpgradeButton.TurnOnOff(false);
			_CostText.color = Commons._Singleton.AlertButtonTextColor;
		}
		else
		{
			_UpgradeButton.TurnOnOff(true);
			_CostText.color = Commons._Singleton.NormalButtonTextColor;
		}

		// SaveStartColors runs after the cost color is set, and only when the cost text carries a
		// GUIVisualElement.
		GUIVisualElement ve =  _CostText.GetComponent<GUIVisualElement>();

		if (ve != null)
			ve.SaveStartColors();
	}
}
