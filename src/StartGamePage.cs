/*
 * Shows the fight-start screen. On Open the backdrop dims from 1 to 0.7, the start button fades
 * and grows in, and a fight sound is cued at 2.1 s. The page closes when the opening flow
 * completes, or earlier on ExitStartScreen, which destroys the running flow first. Closing fades
 * both elements out and then asks the menu system to open the game page.
 */
using UnityEngine;


public class StartGamePage : GUIPage
{
	
	public GUIVisualElement _Tlo;	
	
	
	public GUIVisualElement _StartButton;
	
	
	GoTweenFlow flow;
	// Use this for initialization
	void Start ()
	{
		onOpeningDone += onOpenComplete;
		AdMobAndroid.requestInterstital("ADMOB_INTERSTITIAL_UNIT_ID");


	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	void OnButton (eButtonID button)
	{
		print(button);
		// Other button IDs are only printed.
		if (button == eButtonID.ExitStartScreen)
		{
			flow.destroy();
			Close();
		}
	}
	
	public override void  Open ()
	{
		base.Open();
		
		_StartButton.Alpha = 0;

		_Tlo.Alpha = 1;
		
		// Starting at half scale lets the button grow to its original size from 2.05 s, just after
		// its fade begins at 2 s.
		_StartButton.transform.localScale = _StartButton.orginal_scale * 0.5f;
		
		flow = new GoTweenFlow();
		
		flow.id = 14;
		flow.insert(1, new GoTween(_Tlo, 1, new GoTweenConfig().floatProp("Alpha", 0.7f).setEaseType(GoEaseType.Linear) ));
		flow.insert(2, new GoTween(_StartButton, 0.4f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.CubicOut) ));
		flow.insert(2.05f, new GoTween(_StartButton.transform, 0.5f, new GoTweenConfig().scale(_StartButton.orginal_scale).setEaseType(GoEaseType.BackOut) ));
		
		
		flow.setOnCompleteHandler( (f) => { if (onOpeningDone != null) 
			{ onOpeningDone(); } } );
		flow.play();

		Sfx.singleton.PlayFight(2.1f);

	}
	void onOpenComplete ()
	{
		flow.destroy();
		Close();
	}
	public override void  Close ()
	{
		base.Close();
		
		flow = new GoTweenFlow();
		
		flow.id = 13;
		
		// Both fades run over 0.6–1.1 s, so the game page opens about 1.1 s after Close.
		flow.insert(0.6f, new GoTween(_StartButton, 0.5f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.Linear) ));
		
		flow.insert(0.6f, new GoTween(_Tlo, 0.5f, new GoTweenConfig().floatProp("Alpha", 0).setEaseType(GoEaseType.Linear) ));
		
		
		flow.setOnCompleteHandler( onCloseComplete );
		flow.play();
	}
	
	void onCloseComplete (AbstractGoTween tween)
	{
		flow.destroy();
		GameMenuSystem.singleton.OpenPage(GameMenuSystem.singleton.GamePage);

	}
}
