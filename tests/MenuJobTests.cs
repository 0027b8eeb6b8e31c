/*
 * Exercises the menu scene: boot, the title's fade-in and quit path, paging through level
 * selection, locked and unlocking levels, loading a level, and progress kept across a relaunch on
 * the same prefs file. Page changes are detected by the GUI camera moving to a page's position.
 * Effects are detected by counting lines in the player's log.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuJobTests
{
    /// <summary>
    /// Searches the scene on every access, so it follows the page through scene reloads.
    /// </summary>
    static MenuSelectLevelPage Selection { get { return Object.FindObjectsOfType<MenuSelectLevelPage>()[0]; } }

    [Fact]
    public void J1_BootLoadsTheMenuAndKeepsAdsAndAnalyticsAcrossLoads()
    {
        Play.Boot();
        Assert.Equal(1, Play.Said("scene: Menu"));
        Assert.True(Play.Saw("AdMob: destroyBanner"));
        Assert.Null(Play.Find("Loader"));

        Application.LoadLevel("Menu");
        Play.Run("wait 0.1");
        Assert.Equal(1, Play.Said("UnityAds: initialized (test mode False)"));
        // The screen report appears twice because Menu was loaded twice. The ads initialisation
        // line appears once, and the UnityAds object survives the reload.
        Assert.Equal(2, Play.Said("GoogleAnalytics: screen Main Menu"));
        Assert.NotNull(Play.Find("UnityAds"));
    }

    [Fact]
    public void J2_TitleFadesInOnceAndStartOpensLevelSelection()
    {
        // Static fields outlive earlier tests, so the title page's private first_time flag is
        // reset through reflection before booting.
        typeof(MenuTitlePage).GetField("first_time", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        Play.Boot();
        Play.Run("wait 0.5");
        GUIVisualElement fader = Play.Find("Fader").GetComponent<GUIVisualElement>();
        GUIVisualElement logo = Play.Find("Logo").GetComponent<GUIVisualElement>();
        Assert.InRange(fader.Alpha, 0.1f, 0.9f);
        Assert.InRange(logo.Alpha, 0.1f, 0.9f);

        Play.Run("wait 1");
        GUIVisualElement start = Play.Find("StartButton").GetComponent<GUIVisualElement>();
        Assert.Equal(1f, logo.Alpha);
        Assert.Equal(1f, start.Alpha);
        Assert.Equal(start.orginal_scale, start.transform.localScale);

        Play.Run("tap StartButton", "wait 1.5");
        Assert.Equal(Selection.transform.position, Play.GuiCamera);

        Play.Boot();
        GUIVisualElement again = Object.FindObjectsOfType<MenuTitlePage>()[0]._Fader;
        Play.Run("wait 1.5");
        // A second Boot runs with the flag already cleared, so the fader stays hidden. Escape then
        // fades it in, and the quit request only arrives after that fade.
        Assert.False(again.renderer.enabled);
        Play.Run("key Escape", "wait 0.25");
        Assert.True(again.gameObject.activeInHierarchy && again.renderer.enabled);
        Assert.InRange(again.Alpha, 0.1f, 0.9f);
        Assert.False(Player.QuitRequested);
        Play.Run("wait 0.5");
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void J3_PrevAndNextSwitchPagesAndEscapeReturnsToTheTitle()
    {
        Play.LevelSelection();
        Assert.True(Selection.Pages[0].activeSelf);
        // On the first page there is no previous button, and on the last page there is no next
        // button.
        Assert.Null(Play.Find("PrevButton"));

        Play.Run("tap NextButton");
        Assert.True(Selection.Pages[1].activeSelf);
        Assert.False(Selection.Pages[0].activeSelf);
        // Every page change writes the current page index to PlayerPrefs under SelectorPage.
        Assert.Equal(1, PlayerPrefs.GetInt("SelectorPage"));
        Assert.NotNull(Play.Find("PrevButton"));

        Play.Run("tap NextButton");
        Assert.True(Selection.Pages[2].activeSelf);
        Assert.Null(Play.Find("NextButton"));

        Play.Run("key Escape", "wait 1.5");
        Assert.Equal(Play.Find("TitlePage").transform.position, Play.GuiCamera);
    }

    [Fact]
    public void J4_LockedLevelsStayShutAndAnUnlockingLevelUnlocksOnceThePageOpens()
    {
        Play.Boot();
        SaveGame.setLevelStatus(1, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(2, eLevelStatus.unlocking);
        Application.LoadLevel("Menu");
        Play.Run("wait 1.5");
        Assert.Equal("level_disabled", Play.Find("Level2").GetComponent<ClickButton>().Body.sprite.name);

        Play.Run("tap StartButton", "wait 1.5");
        Assert.Equal(eLevelStatus.unlocked, SaveGame.getLevelStatus(2));
        // Opening the selection page turns the unlocking level 2 unlocked. It swaps the sprite,
        // spawns the unlock effect and briefly scales the label past 1.05.
        Assert.Equal("level", Play.Find("Level2").GetComponent<ClickButton>().Body.sprite.name);
        Assert.NotNull(Play.Find("UnlockFx(Clone)"));
        Play.Run("wait 0.1");
        Assert.True(Play.Find("Level2").GetComponent<ClickButton>().Label.transform.localScale.x > 1.05f);

        Play.Run("tap Level3", "wait 1");
        // A locked level loads nothing when tapped and stays locked.
        Assert.Equal(0, Play.Said("scene: Level3"));
        Assert.Equal(eLevelStatus.locked, SaveGame.getLevelStatus(3));
    }

    [Fact]
    public void J5_TappingAnUnlockedLevelLoadsIt()
    {
        Play.LevelSelection();
        Play.Run("tap Level1", "wait 1");
        Assert.Equal(1, Play.Said("GoogleAnalytics: screen Load Level1"));
        Assert.Equal(1, Play.Said("scene: Level1"));
        Assert.Equal(1, Game.singleton.LevelID);
    }

    [Fact]
    public void J6_ProgressAndTheSelectorPageOutliveTheProgram()
    {
        Play.Boot();
        Assert.Equal(eLevelStatus.unlocking, SaveGame.getLevelStatus(1));
        Play.Run("wait 1.5", "tap StartButton", "wait 1.5", "tap NextButton");

        // Calling Program.Start on the same prefs file acts as a relaunch. Level 1 is now
        // unlocked, and the saved page 1 is reopened.
        Program.Start(Play.Prefs);
        Assert.Equal(eLevelStatus.unlocked, SaveGame.getLevelStatus(1));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectorPage"));
        Play.Run("wait 1.5", "tap StartButton", "wait 1.5");
        Assert.True(Selection.Pages[1].activeSelf);
    }

    [Fact]
    public void J25_ConsoleClearSaveUnlocksEveryLevelAndWinWinsTheMatch()
    {
        Play.Match();
        Play.Run("call Console Win");
        Assert.Equal(eGameMode.GameWon, Game.singleton.mode);

        Play.Run("call Console ClearSave", "wait 0.1");
        // ClearSave reloads Menu and leaves each of levels 1 to 18 unlocked.
        Assert.Equal(2, Play.Said("scene: Menu"));
        for (int level = 1; level <= 18; level++)
            Assert.Equal(eLevelStatus.unlocked, SaveGame.getLevelStatus(level));
    }
}
