/*
 * Plays the victory screen. Opening fades the backdrop to 0.4 and brings the banner in from 2 s,
 * and when that flow completes the page closes itself. Closing fades the banner out, raises the
 * backdrop, loads the Menu scene at the level selector and shows an ad. Open and Close each
 * replace the shared flow field.
 */
using UnityEngine;


public class GameWonPage : GUIPage
{
	public GUIVisualElement _Tlo;	


	public GUIVisualElement _Banner;



	GoTweenFlow flow;
	// Use this for initialization
	void Start ()
	{
		onOpeningDone += onOpenComplete;

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	void OnButton (eButtonID button)
	{
		

	}

	public override void  Open ()
	{
		base.Open();

		_Banner.Alpha = 0;
		_Tlo.Alpha = 0;

		// The banner starts at a fifth of its original scale and grows back to it from 2.01 s,
		// just after its fade-in begins at 2 s.
		_Banner.transform.localScale = _Banner.orginal_scale * 0.2f;
		
		flow = new GoTweenFlow();

		flow.id = 19;
		flow.insert(2, new GoTween(_Tlo, 0.3f, new GoTweenConfig().floatProp("Alpha", 0.4f).setEaseType(GoEaseType.Linear) ));

		flow.insert(2, new GoTween(_Banner, 0.8f, new GoTweenConfig().floatProp("Alpha", 1f).setEaseType(GoEaseType.CubicOut) ));
		flow.insert(2.01f, new GoTween(_Banner.transform, 0.8f, new GoTweenConfig().scale(_Banner.orginal_scale).setEaseType(GoEaseType.BackOut) ));


		flow.setOnCompleteHandler( (f) => { if (onOpeningDone != null) 
			{ onOpeningDone(); } } );
		flow.play();

		MusicManager.singleton.FadeOut();
		Sfx.singleton.PlayVictory(2);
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
		
		flow.id = 18;
		
		// The banner fades out over 1.6–2.6 s and the backdrop reaches full opacity over 2.5–3.5
		// s. After that onCloseComplete runs.
		flow.insert(1.6f, new GoTween(_Banner, 1f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.Linear) ));
		
		flow.insert(2.5f, new GoTween(_Tlo, 1f, new GoTweenConfig().floatProp("Alpha", 1).setEaseType(GoEaseType.Linear) ));
		
		
		flow.setOnCompleteHandler( onCloseComplete );
		flow.play();


	}
	
	void onCloseComplete (AbstractGoTween tween)
	{
		flow.destroy();
	
		SaveGame.MainMenuStartStatus = eMainMenuStatus.levelSelector;
		Application.LoadLevel("Menu");

		
		UnityAdsScript.ShowUnityAd();
		
	}
	
}
