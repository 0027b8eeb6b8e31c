/*
 * Plays level 1 from boot and checks the rules a player meets in a running match. These cover
 * growth, sending and capturing, upgrades, the tower, the opponent, the drop, the troops bar,
 * panning, pause, and winning or losing. Most tests start with Play.Match, which returns once the
 * mode is Game. They then set troop counts directly and advance time with "wait" commands. Results
 * are read from base fields, from the Unit objects in the scene and from counts of lines in the
 * player's log.
 */
using UnityEngine;
using Xunit;

public class MatchJobTests
{
    /// <summary>
    /// Searches the scene again on every access, so the result reflects units created or destroyed
    /// by the last command.
    /// </summary>
    static Unit[] Units { get { return Object.FindObjectsOfType<Unit>(); } }

    [Fact]
    public void J7_StartBannerFadesInThenTheMatchRuns()
    {
        Play.Match();
        Assert.Equal(1, Play.Said("AdMob: interstitial requested"));
        Assert.Equal(1, Play.Said("sound: fight"));
        // The GUI camera standing at a page's position is how these tests tell which page is
        // shown.
        Assert.Equal(Play.Find("GamePage").transform.position, Play.GuiCamera);
        Assert.Equal(1f, Play.Find("PauseButton").GetComponent<GUIVisualElement>().Alpha);
    }

    [Fact]
    public void J8_AFactoryGainsATroopEachHalfGrowTime()
    {
        Play.Match();
        Base red = Play.Base("RedFactory");
        Play.Run("wait 3");
        int troops = red._Troops;
        Play.Run("wait 4");
        // Counting starts at the 3-second mark. Four further seconds must add 3 or 4 troops, and
        // the range covers wherever the growth timer stood at the start.
        Assert.InRange(red._Troops - troops, 3, 4);
    }

    [Fact]
    public void J9_ReleaseOverAnotherBaseSendsHalfTheTroops()
    {
        Play.Match();
        Base red = Play.Base("RedFactory");
        red._Troops = 30;
        Play.Run("drag RedFactory NeutralLab");
        Unit unit = Assert.Single(Units);
        // Half of 30 goes out as a single red unit aimed at the lab. The base keeps 15, or 16 if a
        // troop grows in the meantime.
        Assert.Equal(15, unit.TroopsNo);
        Assert.Equal(eRace.Red, unit._Race);
        Assert.Equal(Play.Base("NeutralLab"), unit.Target);
        Assert.InRange(red._Troops, 15, 16);
        Assert.Equal(1, Play.Said("sound: show_target"));
    }

    [Fact]
    public void J10_ArrivingTroopsCaptureTheNeutralLabAndRecolourIt()
    {
        Play.Match();
        Play.Base("RedFactory")._Troops = 30;
        Play.Run("drag RedFactory NeutralLab", "wait 8");
        Base lab = Play.Base("NeutralLab");
        Assert.Equal(eRace.Red, lab._Race);
        Assert.True(lab._Troops > 0);
        Assert.Equal("LabRed", lab._BuildingModel.renderer.material.name);
        // A captured lab takes its captor's colour in three places: the model material, the first
        // rank banner and the shield's stored colour.
        Assert.Equal(Color.red, lab._RankBanner._Ranks[0].color);
        Assert.Equal(Color.red, lab._ShieldPivot.GetComponent<TroopsShield>().org_shield_color);
        Assert.Empty(Units);
    }

    [Fact]
    public void J11_UpgradePaysThePriceAndRaisesTheLevel()
    {
        Play.Match();
        Base red = Play.Base("RedFactory");
        red._Troops = 25;
        Play.Run("tap RedFactory", "wait 0.5");
        Assert.Equal("10", Play.Find("CostText").GetComponent<TextMesh>().text);
        Assert.Equal("30", Play.Find("UnitsText").GetComponent<TextMesh>().text);

        Play.Run("tap UpgradeButton");
        Assert.Equal(1, red._Level);
        // 25 troops less the price of 10 leaves 15, and the range allows one troop of growth.
        // After 1.5 s the cost text reads 15.
        Assert.InRange(red._Troops, 15, 16);
        Assert.Equal(1, Play.Said("sound: upgrade"));
        Assert.NotNull(Play.Find("LevelBar2"));
        Assert.True(red._RankBanner._Ranks[1].enabled);
        Play.Run("wait 1.5");
        Assert.Equal("15", Play.Find("CostText").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void J12_TheShieldBlinksWhileAnUpgradeIsAffordable()
    {
        Play.Match();
        Base red = Play.Base("RedFactory");
        SpriteRenderer shield = red._ShieldPivot.GetComponent<TroopsShield>()._Shield;
        bool blinked = false;
        // Samples the shield every 0.02 s for 0.6 s. Any sample that is not plain red counts as a
        // blink.
        for (int i = 0; i != 30; i++) { Play.Run("wait 0.02"); blinked |= shield.color != Color.red; }
        Assert.True(blinked);

        red._Troops = 5;
        // With 5 troops, the 0.6 s wait lets any blink in progress end. After that, every one of
        // the 30 samples must be red.
        Play.Run("wait 0.6");
        for (int i = 0; i != 30; i++) { Play.Run("wait 0.02"); Assert.Equal(Color.red, shield.color); }
    }

    [Fact]
    public void J13_TheTowerShootsArrowsAtEnemyUnits()
    {
        Play.Match();
        Play.Base("RedFactory")._Troops = 30;
        Play.Run("drag RedFactory NeutralLab", "wait 3");
        Assert.True(Play.Said("sound: arrow_shoot") >= 1);
        Assert.True(Play.Said("sound: arrow_combat") >= 1);
        // The red unit left with 15 troops, so fewer than 15 means arrows have hit it.
        Assert.True(System.Array.Find(Units, u => u._Race == eRace.Red).TroopsNo < 15);
    }

    [Fact]
    public void J14_TheComputerOpponentSendsTroops()
    {
        Play.Match();
        Play.Run("wait 40");
        Assert.True(Play.Saw("sound: attack_"));
    }

    [Fact]
    public void J15_TheDropLandsBlueTroopsAfterItsDelay()
    {
        Play.Match();
        // No unit exists at 2.8 s, and exactly one exists at 3.2 s. This brackets the drop's delay
        // between those two times.
        Play.Run("wait 2.8");
        Assert.Empty(Units);
        Play.Run("wait 0.4");
        Unit unit = Assert.Single(Units);
        Assert.Equal(eRace.Blue, unit._Race);
        Assert.Equal(5, unit.TroopsNo);
        Assert.Equal(Play.Base("BlueFactory"), unit.Target);
        Play.Run("wait 1");
        Assert.Null(Play.Find("Desant"));
    }

    [Fact]
    public void J16_TheTroopsBarShowsEachRaceShare()
    {
        Play.Match();
        Play.Run("wait 1.5");
        int[] counts = Game.singleton.RaceTroopsNo;
        // Each bar label shows one more than that race's entry in RaceTroopsNo. Index 1 is read
        // for red and 2 for blue, and level 1 has no green bar.
        Assert.Equal((counts[1] + 1).ToString(), Play.Find("Red Bar").GetComponentInChildren<TextMesh>().text);
        Assert.Equal((counts[2] + 1).ToString(), Play.Find("Blue Bar").GetComponentInChildren<TextMesh>().text);
        Assert.Null(Play.Find("Green Bar"));
    }

    [Fact]
    public void J17_DraggingEmptyGroundPansTheCameraWithinTheBounds()
    {
        Play.Match();
        Play.Run("drag 640,650 200,650", "wait 1");
        // A 440-pixel leftward drag over empty ground sets the camera target to exactly 15 on x.
        // Within a second, the camera's own position follows past 10.
        Assert.Equal(15f, CameraControl.singleton.Target.x);
        Assert.True(Camera.main.transform.position.x > 10f);

        // Bounds centred at z 10 with a size of 20 on z span z 0 to 20. A target at z -30 must
        // therefore be pulled back to 0.
        CameraControl.singleton._MinMax = new Bounds(new Vector3(0f, 0f, 10f), new Vector3(30f, 0f, 20f));
        CameraControl.singleton.Target.z = -30f;
        Play.Run("wait 0.1");
        Assert.Equal(0f, CameraControl.singleton.Target.z);
    }

    [Fact]
    public void J18_PauseStopsPlayAndResumeGoesOn()
    {
        Play.Match();
        Base red = Play.Base("RedFactory");
        Play.Run("tap PauseButton", "wait 1");
        Assert.Equal(eGameMode.Pause, Game.singleton.mode);
        int troops = red._Troops;
        Play.Run("wait 3");
        Assert.Equal(troops, red._Troops);

        Play.Run("tap ResumeButton", "wait 1");
        Assert.Equal(eGameMode.Game, Game.singleton.mode);
        Play.Run("wait 2");
        Assert.True(red._Troops > troops);
    }

    [Fact]
    public void J19_WinningUnlocksTheNextLevelAndReturnsToLevelSelection()
    {
        Play.LevelSelection();
        Play.Run("tap Level1", "wait 5");
        Assert.Equal(eGameMode.Game, Game.singleton.mode);
        Play.Run("key Escape");
        Assert.Equal(eGameMode.GameWon, Game.singleton.mode);
        // Escape wins level 1, which marks level 2 as unlocking. Once the match is won, dragging
        // sends no units.
        Assert.Equal(eLevelStatus.unlocking, SaveGame.getLevelStatus(2));
        Play.Run("drag RedFactory NeutralLab");
        Assert.Empty(Object.FindObjectsOfType<Unit>());

        Play.Run("wait 8");
        Assert.Equal(1, Play.Said("sound: victory"));
        // The Menu scene is loaded twice: once at boot and once after the win.
        Assert.Equal(2, Play.Said("scene: Menu"));
        Assert.Equal(Object.FindObjectsOfType<MenuSelectLevelPage>()[0].transform.position, Play.GuiCamera);
    }

    [Fact]
    public void J20_LosingShowsTheDefeatPageAndReturnsToLevelSelection()
    {
        Play.Match();
        // A blue unit of 100 deployed on RedFactory sets the lost mode at once, with no wait
        // needed.
        Play.Base("RedFactory").DeployTroops(RuleTests.MakeUnit(eRace.Blue, 100));
        Assert.Equal(eGameMode.GameLost, Game.singleton.mode);
        Assert.Equal(Play.Find("GameLostPage").transform.position, Play.GuiCamera);

        Play.Run("wait 8");
        Assert.Equal(1, Play.Said("sound: you_lose"));
        Assert.Equal(2, Play.Said("scene: Menu"));
        Assert.Equal(Object.FindObjectsOfType<MenuSelectLevelPage>()[0].transform.position, Play.GuiCamera);
    }

    [Fact]
    public void J21_TheBannerAppearsTenSecondsInOnceLevel3IsUnlockedAndGoesOnWin()
    {
        Play.Boot();
        SaveGame.setLevelStatus(3, eLevelStatus.unlocked);
        Application.LoadLevel("Level1");
        Play.Run("wait 9.9");
        // Level 3 is unlocked before the level loads. No banner exists at 9.9 s and exactly one
        // exists at 10.1 s.
        Assert.Equal(0, Play.Said("AdMob: banner created (smartBanner, BottomCenter)"));
        Play.Run("wait 0.2");
        Assert.Equal(1, Play.Said("AdMob: banner created (smartBanner, BottomCenter)"));
        Play.Run("key Escape");
        Assert.Equal(1, Play.Said("AdMob: banner destroyed"));
    }
}
