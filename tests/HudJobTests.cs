/*
 * Checks music, HUD layout and a set of editor and animation calls in a booted game. Each test
 * drives the game through Play's typed commands, then reads scene objects, the player's log and
 * camera projections. HUD positions come from OnGui and are compared in screen pixels with world
 * objects projected through the main camera.
 */
using UnityEngine;
using Xunit;

public class HudJobTests
{
    /// <summary>
    /// Projects a transform through the menu system's GUI camera. The z of the result is depth, so
    /// callers compare only x and y when matching it against a main-camera projection.
    /// </summary>
    static Vector3 OnGui(Transform t) { return MenuSystem.singleton.GUICamera.WorldToScreenPoint(t.position); }

    [Fact]
    public void J22_EachSceneStartsOneTrackThatFadesOut()
    {
        Play.Boot();
        Play.Run("wait 0.05");
        // Exactly one log line may start with "music: " after boot, so a second track start fails
        // here.
        Assert.Single(Player.Log.FindAll(l => l.StartsWith("music: ")));
        MusicManager.singleton.FadeOut();
        Play.Run("wait 0.2");
        // At 0.2 s into the fade the volume must sit strictly inside the 0.1 to 0.9 band. By 0.45
        // s it must be exactly 0.
        Assert.InRange(MusicManager.singleton.Volume, 0.1f, 0.9f);
        Play.Run("wait 0.25");
        Assert.Equal(0f, MusicManager.singleton.Volume);
    }

    [Fact]
    public void J23_TheHudIsLaidOutInTheGuiCameraViewAndFollowsWorldObjects()
    {
        Play.Match();
        Vector3 pause = OnGui(Play.Find("PauseButton").transform);
        // The screen is 1280 by 720 here. Unity's screen y grows upward, so the pause button must
        // be in the left quarter (x < 320) and the top quarter (y > 540). The upgrade menu must be
        // in the right quarter and bottom quarter.
        Assert.True(pause.x < 1280 / 4 && pause.y > 720 * 3 / 4);
        Vector3 upgrade = OnGui(Play.Find("GamePage").GetComponentsInChildren<UpgradeMenu>(true)[0].transform);
        Assert.True(upgrade.x > 1280 * 3 / 4 && upgrade.y < 720 / 4);

        // After the switch to a 720 by 1280 portrait screen, the HUD must re-lay itself. The same
        // quarter test then becomes x < 180 and y > 960.
        Player.SetScreen(720, 1280, 320f);
        Play.Run("wait 0.05");
        pause = OnGui(Play.Find("PauseButton").transform);
        Assert.True(pause.x < 720 / 4 && pause.y > 1280 * 3 / 4);

        Base red = Play.Base("RedFactory");
        HudButton hud = new GameObject("Hud").AddComponent<HudButton>();
        hud.ButtonRoot = red.gameObject;
        Play.Run("wait 0.05");
        Vector3 over_base = Camera.main.WorldToScreenPoint(red.transform.position);
        // The HUD button bound to the base must land within half a pixel of the base's main-camera
        // projection, with depth ignored. The shield is checked the same way against its pivot.
        Assert.True(Vector3.Distance(new Vector3(over_base.x, over_base.y, 0), new Vector3(OnGui(hud.transform).x, OnGui(hud.transform).y, 0)) < 0.5f);
        Vector3 over_pivot = Camera.main.WorldToScreenPoint(red._ShieldPivot.position);
        Vector3 shield = OnGui(red._ShieldPivot.GetComponent<TroopsShield>()._Shield.transform);
        Assert.True(Vector3.Distance(new Vector3(over_pivot.x, over_pivot.y, 0), new Vector3(shield.x, shield.y, 0)) < 0.5f);
    }

    [Fact]
    public void J24_SwipeCtrlMovesItsCameraAgainstTheDrag()
    {
        Play.Boot();
        Application.LoadLevel("Level1");
        Play.Run("wait 0.05");
        SwipeCtrl swipe = new GameObject("Swipe").AddComponent<SwipeCtrl>();
        swipe.TargetCamera = new GameObject("SwipeCamera").AddComponent<Camera>();
        while (Game.singleton.mode != eGameMode.Game) Play.Run("wait 0.1");

        Play.Run("drag 900,100 500,100", "wait 1");
        Assert.True(swipe.TargetCamera.transform.position.x > 1f);
        Assert.Equal(0f, swipe.TargetCamera.transform.position.y);
    }

    [Fact]
    public void J26_EditorAndAnimationCallsDoTheirWork()
    {
        Play.Match();
        Play.Run("tap RedFactory");
        GameObject marker = Play.Find("SelectionMarker(Clone)");
        Play.Run("call SelectionMarker(Clone) HideMe");
        // HideMe plays the menu sound once. Hide destroys the marker, and Unity's overloaded ==
        // then reports the object as null.
        Assert.Equal(1, Play.Said("sound: menu_open"));
        Play.Run("call SelectionMarker(Clone) Hide");
        Assert.True(marker == null);

        Base red = Play.Base("RedFactory");
        red._Race = eRace.Blue;
        Play.Run("call RedFactory EditorUpdateRace");
        Assert.Equal("FactoryBlue", red._BuildingModel.renderer.material.name);
        Assert.Equal(Color.blue, red._ShieldPivot.GetComponent<TroopsShield>()._Shield.color);

        GameObject tree = new GameObject("Tree");
        new GameObject("Leaf").transform.parent = tree.transform;
        RandomScaleRotation random = tree.AddComponent<RandomScaleRotation>();
        random._ScaleMin = 2f;
        random._ScaleMax = 3f;
        Play.Run("call Tree DoIt");
        // The tree and its child leaf are both checked, so DoIt must scale every transform in the
        // hierarchy into the 2 to 3 range.
        foreach (Transform t in tree.GetComponentsInChildren<Transform>())
            Assert.InRange(t.localScale.x, 2f, 3f);

        IconGlue glue = new GameObject("Glue").AddComponent<IconGlue>();
        glue.VirtualBounds = new Bounds(Vector3.zero, Vector3.one);
        glue.ScaleX = true;
        glue.ManualInit();
        glue.UpdateLepy(MenuSystem.singleton.GUICamera);
        float scale = glue.transform.localScale.x;
        glue.transform.localScale = Vector3.one * 2f;
        Play.Run("call Glue ManualInit");
        glue.UpdateLepy(MenuSystem.singleton.GUICamera);
        // Doubling the glue's own scale and calling ManualInit again must double the scale
        // UpdateLepy produces, within three decimal places.
        Assert.Equal(scale * 2f, glue.transform.localScale.x, 3);

        Unit unit = RuleTests.MakeUnit(eRace.Red, 3);
        Play.Run("wait 0.05");
        unit.SendMessage("FootHitL");
        unit.SendMessage("FootHitR");
        // One left and one right foot hit give two foot particles, but only one line logs the
        // footstep_2 sound.
        Assert.Equal(2, Commons._Singleton._SoliderFootParticles.particleCount);
        Assert.Equal(1, Play.Said("sound: footstep_2"));

    }
}
