/*
 * Pins down the game rules at their edges, with exact troop counts. The areas covered are
 * deploying onto bases, growth and drain, upgrade prices, sending troops, the tower, counting a
 * race out, pause and restart, ad pacing, level statuses and the selection page. The smaller
 * pieces those rules use are also checked. Match tests run through QuietMatch, which switches the
 * AI off so only the test changes troops. Piece tests build their own objects after Player.Reset.
 * MakeUnit is also called from the other test classes.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
    public static Unit MakeUnit(eRace race, int troops)
    {
        // Indexes UnitPrefabs by the race's enum value, so every race passed in needs a prefab at
        // that index, None included. The troop count is set before SetRace.
        Unit unit = ((GameObject)Object.Instantiate(Commons._Singleton.UnitPrefabs[(int)race])).GetComponent<Unit>();
        unit.TroopsNo = troops;
        unit.SetRace(race);
        return unit;
    }

    static void QuietMatch()
    {
        Play.Match();
        // Only the first AI found is disabled.
        Object.FindObjectsOfType<AI>()[0].enabled = false;
    }

    static Unit[] Units { get { return Object.FindObjectsOfType<Unit>(); } }

    // ---- Troops and bases ----

    [Fact]
    public void DeployTroops_OwnRaceAddsAndOthersLoseAttackersOverTheDefenceRatio()
    {
        QuietMatch();
        Base lab = Play.Base("NeutralLab");
        // The lab starts at 5, so adding 2 troops of race None makes 7. At level 1, 5 red
        // attackers remove only 4 of them, leaving 3. The lab stays neutral and keeps its level.
        lab.DeployTroops(MakeUnit(eRace.None, 2));
        Assert.Equal(7, lab._Troops);
        lab._Level = 1;
        lab.DeployTroops(MakeUnit(eRace.Red, 5));
        Assert.Equal(3, lab._Troops);
        Assert.Equal(eRace.None, lab._Race);
        Assert.Equal(1, lab._Level);
    }

    [Fact]
    public void DeployTroops_ExactlyZeroLeavesItNeutralAndBelowZeroCapturesWithTheSurplus()
    {
        QuietMatch();
        Base tower = Play.Base("BlueTower");
        tower._Troops = 3;
        tower._Level = 1;
        // 3 defenders at level 1 against 6 attackers end at exactly 0, which leaves the tower
        // neutral at level 0. A further 5 red attackers then leave 3, capture it and swap in the
        // red model.
        tower.DeployTroops(MakeUnit(eRace.Red, 6));
        Assert.Equal(eRace.None, tower._Race);
        Assert.Equal(0, tower._Troops);
        Assert.Equal(0, tower._Level);

        tower.DeployTroops(MakeUnit(eRace.Red, 5));
        Assert.Equal(eRace.Red, tower._Race);
        Assert.Equal(3, tower._Troops);
        Assert.Equal("TowerRed", tower._BuildingModel.renderer.material.name);
    }

    [Fact]
    public void Growth_FactoriesDrainAboveMaxTowersOnlyDrainLabsAndNeutralsNeverGrow()
    {
        QuietMatch();
        Play.Run("wait 3");
        Base red = Play.Base("RedFactory"), tower = Play.Base("BlueTower"), lab = Play.Base("NeutralLab");
        // Both counts start above their limits, so over 2.1 s the factory and the tower each lose
        // 1 to 3 troops.
        red._Troops = 35;
        tower._Troops = 25;
        Play.Run("wait 2.1");
        Assert.InRange(red._Troops, 32, 34);
        Assert.InRange(tower._Troops, 22, 24);

        tower._Troops = 5;
        lab.DeployTroops(MakeUnit(eRace.Red, 15));
        Assert.Equal(10, lab._Troops);
        Play.Run("wait 3");
        // At 5 the tower neither grows nor drains, and the red lab stays at 10.
        Assert.Equal(5, tower._Troops);
        Assert.Equal(10, lab._Troops);

        // 10 blue against the lab's 10 leaves it neutral. The 4 None troops added after that do
        // not grow.
        lab.DeployTroops(MakeUnit(eRace.Blue, 10));
        Assert.Equal(eRace.None, lab._Race);
        lab.DeployTroops(MakeUnit(eRace.None, 4));
        Play.Run("wait 3");
        Assert.Equal(4, lab._Troops);
    }

    [Fact]
    public void Upgrade_WorksAtExactlyThePriceButTheBlinkAndTheButtonNeedOneMore()
    {
        QuietMatch();
        Base red = Play.Base("RedFactory");
        Play.Run("tap RedFactory", "wait 0.5");
        ClickButton button = Play.Find("UpgradeButton").GetComponent<ClickButton>();
        TextMesh cost = Play.Find("CostText").GetComponent<TextMesh>();

        // At 11, one over the price of 10, the upgrade is ready, the button enabled and the cost
        // shown white. At exactly 10 all three say no, yet Upgrade still succeeds and leaves 0
        // troops.
        red._Troops = 11;
        Assert.True(red.isUpgradeReady());
        Assert.Equal("button", button.Body.sprite.name);
        Assert.Equal(Color.white, cost.color);

        red._Troops = 10;
        Assert.False(red.isUpgradeReady());
        Assert.Equal("button_disabled", button.Body.sprite.name);
        Assert.Equal(Color.red, cost.color);
        red.Upgrade();
        Assert.Equal(1, red._Level);
        Assert.Equal(0, red._Troops);

        red._Troops = 200;
        // Five upgrades reach level 5. From then on the cost reads "--" and the button stays
        // disabled even with 201 troops.
        for (int i = 0; i != 5; i++) red.Upgrade();
        Assert.Equal(5, red._Level);
        Assert.False(red.isUpgradeReady());
        red._Troops = 201;
        Assert.Equal("--", cost.text);
        Assert.Equal("button_disabled", button.Body.sprite.name);
    }

    [Fact]
    public void SendTroops_ReleasingElsewhereCancelsAndOnlyOwnBasesWithTwoTroopsSend()
    {
        QuietMatch();
        Play.Run("tap BlueFactory");
        Assert.Null(Play.Find("SelectionMarker(Clone)"));

        // Releasing on empty screen sends nothing and clears the target marker and path arrow. A
        // base holding one troop also sends nothing.
        Play.Run("drag RedFactory 640,650");
        Assert.Empty(Units);
        Assert.False(Commons._Singleton.GetTargetMarker().activeSelf);
        Assert.Null(Play.Find("PathArrow(Clone)"));

        Base red = Play.Base("RedFactory");
        red._Troops = 1;
        red.SendTroops(Play.Base("NeutralLab"));
        Assert.Empty(Units);
        Assert.Equal(1, red._Troops);
    }

    [Fact]
    public void Tower_NeverTargetsItsOwnRaceAndAUnitAtZeroTroopsDies()
    {
        QuietMatch();
        Unit blue = MakeUnit(eRace.Blue, 5);
        // The tower is blue, so the blue unit draws no shot. The red unit of 1 troop is shot once
        // and dies, while the blue unit keeps its 5.
        blue.transform.position = new Vector3(10, 0, 0);
        Play.Run("wait 3");
        Assert.Equal(0, Play.Said("sound: arrow_shoot"));

        Unit red = MakeUnit(eRace.Red, 1);
        red.transform.position = new Vector3(0, 0, 10);
        Play.Run("wait 3");
        Assert.Equal(1, Play.Said("sound: arrow_shoot"));
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see.
        Assert.True(red == null);
        Assert.Equal(5, blue.TroopsNo);
    }

    // ---- The match ----

    [Fact]
    public void Recount_ARaceIsOutOnlyAfterHavingTroopsAndTheMatchIsWonWhenNoOpponentIsLeft()
    {
        QuietMatch();
        // A race with no bases reports -1. Red reports RedFactory's troops less one.
        Assert.Equal(-1, Game.singleton.GetUnitsNo(eRace.Green));
        Assert.Equal(Play.Base("RedFactory")._Troops - 1, Game.singleton.GetUnitsNo(eRace.Red));

        // Taking BlueFactory alone keeps the match going while BlueTower is still blue. Taking the
        // tower as well wins and unlocks level 2.
        Play.Base("BlueFactory").DeployTroops(MakeUnit(eRace.Red, 1000));
        Assert.Equal(eGameMode.Game, Game.singleton.mode);
        Play.Base("BlueTower").DeployTroops(MakeUnit(eRace.Red, 1000));
        Assert.Equal(eGameMode.GameWon, Game.singleton.mode);
        Assert.Equal(eLevelStatus.unlocking, SaveGame.getLevelStatus(2));
    }

    [Fact]
    public void Recount_ALastBaseTakenWithExactlyOneToSpareEndsTheMatch()
    {
        QuietMatch();
        Play.Base("BlueFactory").DeployTroops(MakeUnit(eRace.Red, 1000));
        Base tower = Play.Base("BlueTower");
        tower._Troops = 5;
        // 9 red against 5 defenders leaves exactly 1, which is enough to take the last blue base
        // and win. The second match mirrors this: 6 blue against 5 red takes RedFactory and loses.
        tower.DeployTroops(MakeUnit(eRace.Red, 9));
        Assert.Equal(1, tower._Troops);
        Assert.Equal(eGameMode.GameWon, Game.singleton.mode);

        QuietMatch();
        Base red = Play.Base("RedFactory");
        red._Troops = 5;
        red.DeployTroops(MakeUnit(eRace.Blue, 6));
        Assert.Equal(eRace.Blue, red._Race);
        Assert.Equal(eGameMode.GameLost, Game.singleton.mode);
    }

    [Fact]
    public void Recount_EndEventsFireOnlyWhenLeavingTheGameMode()
    {
        Play.Boot();
        Application.LoadLevel("Level1");
        // Win is called 0.05 s after loading, without first waiting for Game mode. Level 2
        // therefore stays locked, and the banner removal reports that no banner is up.
        Play.Run("wait 0.05", "call Console Win");
        Assert.Equal(eGameMode.GameWon, Game.singleton.mode);
        Assert.Equal(eLevelStatus.locked, SaveGame.getLevelStatus(2));
        Assert.Equal(1, Play.Said("AdMob: destroyBanner, no banner up"));
    }

    [Fact]
    public void Pause_StopsUnitsAndAiRestartReloadsTheRunningLevelAndEscapeExits()
    {
        Play.Match(5);
        Play.Base("RedFactory")._Troops = 30;
        Play.Run("drag RedFactory NeutralLab", "tap PauseButton", "wait 1");
        Vector3 walking = Assert.Single(Units).transform.position;
        int sends = Player.Log.FindAll(l => l.StartsWith("sound: attack_")).Count;
        Play.Run("wait 20");
        // While paused, the walking unit stays put and no new attack sound is logged over 20 s.
        Assert.Equal(walking, Assert.Single(Units).transform.position);
        Assert.Equal(sends, Player.Log.FindAll(l => l.StartsWith("sound: attack_")).Count);

        Play.Run("tap RestartButton", "wait 1");
        // Restart reloads Level5, so this is the second load of that scene and the level id stays
        // 5.
        Assert.Equal(2, Play.Said("scene: Level5"));
        Assert.Equal(5, Game.singleton.LevelID);

        while (Game.singleton.mode != eGameMode.Game) Play.Run("wait 0.1");
        Play.Run("tap PauseButton", "wait 1", "key Escape", "wait 1");
        Assert.Equal(2, Play.Said("scene: Menu"));
        Assert.Equal(Object.FindObjectsOfType<MenuSelectLevelPage>()[0].transform.position, Play.GuiCamera);
    }

    [Fact]
    public void Camera_APathDraggedToTheScreenEdgeScrollsIt()
    {
        QuietMatch();
        // Ending the drag at x 1275, five pixels from the right edge of a 1280-wide screen,
        // scrolls the camera target right.
        Play.Run("drag RedFactory 1275,360");
        Assert.True(CameraControl.singleton.Target.x > 0.5f);
    }

    [Fact]
    public void Ads_TheBannerWaitsForLevel3AndAnAdShowsOnTheSecondEndAndEveryFifthAfter()
    {
        Play.Boot();
        Application.LoadLevel("Level1");
        Play.Run("wait 10.5");
        Assert.False(Play.Saw("AdMob: banner created"));

        // These are running totals after each call: no ad on the first call, one on the second,
        // and the next on the seventh, five calls later.
        int[] shown = { 0, 1, 1, 1, 1, 1, 2 };
        for (int i = 0; i != shown.Length; i++)
        {
            UnityAdsScript.ShowUnityAd();
            Assert.Equal(shown[i], Play.Said("UnityAds: ad shown"));
        }
    }

    // ---- Menu and save ----

    [Fact]
    public void Title_RedLogoOpensTheStorePageAndEscapeQuits()
    {
        Play.Boot();
        Play.Run("wait 1.5", "tap RedLogo");
        Assert.Equal(1, Play.Said("URL: https://play.google.com/store/apps/developer?id=BrireTra"));
        Play.Run("key Escape", "wait 1");
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void SelectLevelPage_OpensOnTheSavedPageOrOnThePageOfAnUnlockingLevel()
    {
        Play.Boot();
        // Page 2 is saved before the menu opens, so selection opens there. An unlocking level 7
        // then opens page index 1 and rewrites SelectorPage, and an unlocking level 13 opens page
        // index 2.
        PlayerPrefs.SetInt("SelectorPage", 2);
        Play.Run("wait 1.5", "tap StartButton", "wait 1.5");
        MenuSelectLevelPage page = Object.FindObjectsOfType<MenuSelectLevelPage>()[0];
        Assert.True(page.Pages[2].activeSelf);
        Assert.NotNull(Play.Find("PrevButton"));
        Assert.Null(Play.Find("NextButton"));

        SaveGame.setLevelStatus(7, eLevelStatus.unlocking);
        Application.LoadLevel("Menu");
        Play.Run("wait 0.1");
        Assert.True(Object.FindObjectsOfType<MenuSelectLevelPage>()[0].Pages[1].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectorPage"));

        SaveGame.setLevelStatus(13, eLevelStatus.unlocking);
        Application.LoadLevel("Menu");
        Play.Run("wait 0.1");
        Assert.True(Object.FindObjectsOfType<MenuSelectLevelPage>()[0].Pages[2].activeSelf);
    }

    [Fact]
    public void SaveGame_StatusesDefaultToLockedAndOnlyALockedLevelMovesOn()
    {
        Player.Reset();
        Player.PrefsFile = Path.GetTempFileName();
        // A fresh prefs file reads as locked until InitGame makes level 1 unlocking. InitGame
        // leaves an unlocked level 1 as it is.
        Assert.Equal(eLevelStatus.locked, SaveGame.getLevelStatus(4));
        SaveGame.InitGame();
        Assert.Equal(eLevelStatus.unlocking, SaveGame.getLevelStatus(1));

        SaveGame.setLevelStatus(1, eLevelStatus.unlocked);
        SaveGame.InitGame();
        Assert.Equal(eLevelStatus.unlocked, SaveGame.getLevelStatus(1));

        LevelUnlockChain.LevelCompleted(2);
        // Reads the raw stored int for level 3 under LStatus_03. Completing level 2 again leaves
        // an unlocked level 3 unlocked.
        Assert.Equal((int)eLevelStatus.unlocking, PlayerPrefs.GetInt("LStatus_03"));
        SaveGame.setLevelStatus(3, eLevelStatus.unlocked);
        LevelUnlockChain.LevelCompleted(2);
        Assert.Equal(eLevelStatus.unlocked, SaveGame.getLevelStatus(3));
    }

    // ---- The pieces the jobs rest on ----

    [Fact]
    public void AICost_SortsTargetsByRaceAndPicksTheNearestFirst()
    {
        QuietMatch();
        AICost cost = Play.Find("BlueFactory").GetComponent<AICost>();
        // From BlueFactory, the tower is an ally, the lab empty and RedFactory an enemy. Once red
        // holds the lab with 5 troops, there are two enemies and no empties. The lab comes first,
        // and its fight cost is BlueFactory's troops less 5.
        cost.UpdateCostLists();
        Assert.Equal(Play.Base("BlueTower"), Assert.Single(cost.allies_costs).target);
        Assert.Equal(Play.Base("NeutralLab"), Assert.Single(cost.empty_costs).target);
        Assert.Equal(Play.Base("RedFactory"), Assert.Single(cost.enemies_costs).target);

        Play.Base("NeutralLab").DeployTroops(MakeUnit(eRace.Red, 10));
        cost.UpdateCostLists();
        Assert.Equal(2, cost.enemies_costs.Count);
        Assert.Null(cost.getRandomEmpty(2));
        Assert.Equal(Play.Base("NeutralLab"), cost.getRandomEnemy(1));
        Assert.Equal(Play.Base("BlueFactory")._Troops - 5, cost.enemies_costs[0].fight_cost);
    }

    [Fact]
    public void WeightedRandom_PicksInProportionToTheWeights()
    {
        // Seeding makes the 4000 draws repeat between runs. Weights 0, 1 and 3 give "often" an
        // expected 3000 picks, checked within 200 either way, and the zero weight must never be
        // picked.
        UnityEngine.Random.seed = 3;
        WeightedRandom weights = new WeightedRandom();
        Assert.Equal("", weights.GetRandom());
        weights.AddValue("never", 0f);
        weights.AddValue("rare", 1f);
        weights.AddValue("often", 3f);
        int often = 0;
        for (int i = 0; i != 4000; i++)
        {
            string pick = weights.GetRandom();
            Assert.NotEqual("never", pick);
            if (pick == "often") often++;
        }
        Assert.InRange(often, 2800, 3200);
        weights.Clear();
        Assert.Equal("", weights.GetRandom());
    }

    [Fact]
    public void RNS_RunsFromTheFirstNodeThroughEachNodeToTheLast()
    {
        Player.Reset();
        RNS spline = new GameObject("Path").AddComponent<RNS>();
        Vector3[] nodes = { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(20, 0, 10) };
        foreach (Vector3 node in nodes) spline.AddNode(node);
        spline.BuildSpline();
        // Three straight legs of 10 give a length of 30. Parameter 1/3 falls near the second node,
        // and 0.999 comes within 0.1 of the last node.
        Assert.Equal(30f, spline.GetMaxLength(), 3);
        Assert.Equal(nodes[0], spline.GetPosition(0f));
        Assert.Equal(nodes[3], spline.GetPosition(1f));
        Assert.True(Vector3.Distance(nodes[1], spline.GetPosition(1f / 3f)) < 0.01f);
        Assert.True(Vector3.Distance(nodes[3], spline.GetPosition(0.999f)) < 0.1f);
    }

    [Fact]
    public void BorderedGUI_PlacesItsBoxByItsAnchor()
    {
        Player.Reset();
        BorderedGUI box = new GameObject("Box").AddComponent<BorderedGUI>();
        Mesh mesh = box.GetComponent<MeshFilter>().mesh;
        Assert.Equal(16, mesh.vertexCount);
        box.Wymiary = new Vector2(100, 40);
        box.BorderWidth = new Vector2(5, 5);
        box.Zaczepienie = BorderedGUI.eZaczepienie.Center;
        box.UpdateSize();
        // The box is 100 by 40, so Center spans -50 to 50 on x and -20 to 20 on y. PrawyDolny
        // places it left of and below the origin, and LewyDolny right of and above it. LewyCenter
        // centres it on y, and Pozycja shifts it to span x 10 to 110.
        Assert.Equal(new Vector3(-50, -20, 0), mesh.bounds.min);
        Assert.Equal(new Vector3(50, 20, 0), box.renderer.bounds.max);
        box.Zaczepienie = BorderedGUI.eZaczepienie.PrawyDolny;
        box.UpdateSize();
        Assert.Equal(new Vector3(-100, -40, 0), mesh.bounds.min);
        box.Zaczepienie = BorderedGUI.eZaczepienie.LewyDolny;
        box.UpdateSize();
        Assert.Equal(new Vector3(100, 0, 0), mesh.bounds.max);
        box.Zaczepienie = BorderedGUI.eZaczepienie.LewyCenter;
        box.Pozycja = new Vector2(10, 0);
        box.UpdateSize();
        Assert.Equal(new Vector3(10, -20, 0), mesh.bounds.min);
        Assert.Equal(new Vector3(110, 20, 0), mesh.bounds.max);
    }

    [Fact]
    public void GUIVisualElement_UpdateChildArrayWithoutActOnChildrenLeavesTheChildrenAlone()
    {
        Player.Reset();
        // The test passes if this call on a fresh element throws nothing.
        new GameObject("Element").AddComponent<GUIVisualElement>().UpdateChildArray();
    }
}
