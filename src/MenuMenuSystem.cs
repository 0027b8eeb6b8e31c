/*
 * Sets up the main menu scene: it prepares save data and the base menu system, removes any ad
 * banner left from a level, and opens the title page or the level selector according to the saved
 * start status.
 */
using UnityEngine;

public class MenuMenuSystem : MenuSystem
{
    public static MenuMenuSystem singleton;
    public GUIPage EmptyPage;
    public GUIPage TitlePage;
    public GUIPage SelectLevelPage;

    void Awake()
    {
        SaveGame.InitGame();
        
        singleton = this;
        
        PrepareAwake();
        AdMobAndroid.destroyBanner();

        if (GoogleAnalytics.instance)
            GoogleAnalytics.instance.LogScreen("Main Menu");
    }

    void Start()
    {
        SwitchPageInstant(EmptyPage);

        if (SaveGame.MainMenuStartStatus == eMainMenuStatus.showTitle || SaveGame.MainMenuStartStatus == eMainMenuStatus.startTitle)
            OpenPage(TitlePage);

        if (SaveGame.MainMenuStartStatus == eMainMenuStatus.levelSelector)
        {
            // This is reset before opening, so the next return to the menu shows the title unless
            // levelSelector is set again.
            SaveGame.MainMenuStartStatus = eMainMenuStatus.showTitle;
            OpenPage(SelectLevelPage);
        }
    }

    void Update()
    {
        base.Update();
    }
}
