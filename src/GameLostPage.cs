/*
 * Shows the defeat screen. Open fades in the background and banner after a two-second delay, and
 * when that flow ends it calls Close. Close fades the banner out and the background fully in, then
 * loads the menu scene with the level selector chosen. The onOpeningDone handler added in Start
 * links the two flows, so Start must run before Open.
 */
using UnityEngine;

public class GameLostPage : GUIPage {
    public GUIVisualElement _Tlo;
    public GUIVisualElement _Banner;

    GoTweenFlow flow;

    // Use this for initialization
    void Start() {
        onOpeningDone += onOpenComplete;

    }

    // Update is called once per frame
    void Update() {
    }

    void OnButton(eButtonID button) {
    }

    public override void Open() {
        base.Open();

        _Banner.Alpha = 0;
        _Tlo.Alpha = 0;
        // The banner starts at 20% of orginal_scale and springs back to full size with the BackOut
        // ease at 2.01 s.
        _Banner.transform.localScale = _Banner.orginal_scale * 0.2f;


        flow = new GoTweenFlow();
        flow.id = 19;
        flow.insert(2, new GoTween(_Tlo, 0.3f, new GoTweenConfig().floatProp("Alpha", 0.4f).setEaseType(GoEaseType.Linear)));
        flow.insert(2, new GoTween(_Banner, 0.8f, new GoTweenConfig().floatProp("Alpha", 1).setEaseType(GoEaseType.CubicOut)));
        flow.insert(2.01f, new GoTween(_Banner.transform, 0.8f, new GoTweenConfig().scale(_Banner.orginal_scale).setEaseType(GoEaseType.BackOut)));

        // Raising onOpeningDone here is what calls onOpenComplete and starts the closing sequence.
        flow.setOnCompleteHandler(f => {
			if (onOpeningDone != null)
				onOpeningDone();
		});

        flow.play();
        MusicManager.singleton.FadeOut();
        Sfx.singleton.PlayYouLoose(2);
    }

    void onOpenComplete() {

        flow.destroy();

        Close();


    }

    public override void Close() {
        base.Close();
        flow = new GoTweenFlow();
        flow.id = 18;
        flow.insert(1.6f, new GoTween(_Banner, 1.0f, new GoTweenConfig().floatProp("Alpha", 0f).setEaseType(GoEaseType.Linear)));
        flow.insert(2.5f, new GoTween(_Tlo, 1.0f, new GoTweenConfig().floatProp("Alpha", 1).setEaseType(GoEaseType.Linear)));

        flow.setOnCompleteHandler(onCloseComplete);

        flow.play();
    }

    void onCloseComplete(AbstractGoTween tween) {
        flow.destroy();

		// The static status is set before the scene change so it survives the load.
		SaveGame.MainMenuStartStatus = eMainMenuStatus.levelSelector;
		Application.LoadLevel("Menu");
		UnityAdsScript.ShowUnityAd();

      

    }
}
