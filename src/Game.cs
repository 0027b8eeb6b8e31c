/*
 * Tracks a match: it sums troop counts per race from bases and live units, decides when the player
 * has lost or every opponent is out, and drives mode changes that raise static events for other
 * scripts. Awake sets the defaults and finds every Base in the scene. Start takes the first count,
 * marks which opponents are in play and subscribes to its own unit and end-of-game events. Units
 * enter the list only through onUnitCreated and leave it through onUnitDestroyed, and
 * TroopsChanged is the call that recounts and notifies listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour 
{
    public static Game singleton;

	public eRace PlayerRace;
	[HideInInspector]
	public List<Unit> units = new List<Unit>();
    public eGameMode mode;
    public int LevelID;

    public int[] RaceTroopsNo;
    /// <summary>
    /// Indexed by race value. Start marks only races whose count is 0 or more, which can only be
    /// races 1 to 3, while MakeAlive can set any entry; the player's own entry is forced false so
    /// it never blocks a win.
    /// </summary>
    private bool[] opponents_alive;

    [HideInInspector]
    public Base[] bases;

    public static System.Action onTroopsChanged;
    
    public static System.Action<Unit> onUnitCreated;
    public static System.Action<Unit> onUnitDestroyed;

    public static Action<Base> onBaseSelected;
    public static Action<Base> onBaseUnselected;
    public static Action<Base> onBaseClicked;
    public static Action onPathActivated;

    public static Action onGameStart;
        
    public static Action onGamePause;
    public static Action onGameResume;

    public static Action onGameOver;
    public static Action onGameWon;

    public static Action onPlayerSendTroops;

    void Awake()
    {
        Application.targetFrameRate = 60;

        opponents_alive = new bool[4];

        singleton = this;
        bases = FindObjectsOfType<Base>();

        // Five slots, each starting at -1, so the first UpdateTroopsNo sees no race as already
        // alive and cannot report a loss.
        RaceTroopsNo = new int[5];

        for (int i = 0; i != RaceTroopsNo.Length; i++)
            RaceTroopsNo[i] = -1;
    }

    void Start()
    {
        UpdateTroopsNo();

        for (int i = 0; i != RaceTroopsNo.Length; i++)
            if (RaceTroopsNo[i] >= 0)
                opponents_alive[i] = true;

        // The player's race is not an opponent, so it is dropped from the all-dead check in
        // UpdateTroopsNo.
        opponents_alive[(int)PlayerRace] = false;

		SwitchMode(eGameMode.StartGame);

        onUnitCreated += EvUnitCreated;
        onUnitDestroyed += EvUnitDestroyed;
        onGameWon += EvGameWon;
        onGameOver += EvGameOver;

        // Invoke finds the method by its name, so renaming ShowToAd stops the delayed banner.
        Invoke("ShowToAd", 10.0f);
    }

    void OnDestroy()
    {
        // The events are static, so a level that is left must not answer them in the next one.
        onUnitCreated -= EvUnitCreated;
        onUnitDestroyed -= EvUnitDestroyed;
        onGameWon -= EvGameWon;
        onGameOver -= EvGameOver;
    }

    void ShowToAd()
    {
        // The banner appears only when level 3 has exactly the unlocked status.
        if (SaveGame.getLevelStatus(3) == eLevelStatus.unlocked)
            AdMobAndroid.createBanner("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
    }

    public void MakeAlive(eRace race)
    {
        opponents_alive[(int)race] = true;
    }

    public int GetUnitsNo(eRace race)
    {
        // Starting from -1 makes the result one less than the troop total, so -1 means no troops
        // at all; for example, bases with 3 and 2 troops plus a unit carrying 4 give -1+3+2+4 = 8.
        int units_no = -1;

        for (int i = 0; i != bases.Length; i++)
            if (bases[i]._Race == race)
                units_no += bases[i]._Troops;

        for (int i = 0; i != units.Count; i++)
            if (units[i]._Race == race)
                units_no += units[i].TroopsNo;

        return units_no;
    }

    /// <summary>
    /// Events fire only on the listed transitions from the current mode, and the new mode is stored
    /// afterwards, so switching into the same end mode a second time raises nothing.
    /// </summary>
    public void SwitchMode(eGameMode new_mode)
    {
		if (mode == eGameMode.StartGame && new_mode == eGameMode.Game)
                if ( onGameStart != null)
                    onGameStart();

		if (mode == eGameMode.Game && new_mode == eGameMode.Pause)
			if (onGamePause != null)
				onGamePause();

		if (mode == eGameMode.Pause && new_mode == eGameMode.Game)
			if (onGameResume != null)
                onGameResume();

        if (mode == eGameMode.Game && new_mode == eGameMode.GameLost)
            if (onGameOver != null)
                onGameOver();

        if (mode == eGameMode.Game && new_mode == eGameMode.GameWon)
            if (onGameWon != null)
                onGameWon();
        
        mode = new_mode;
    }

    public bool isPlayerRace(eRace Race)
    {
        if (Race == PlayerRace)
            return true;

        return false;
    }
	
	public void TroopsChanged()
	{
		UpdateTroopsNo();
		
		if (onTroopsChanged != null)
			onTroopsChanged();
	}
	
	public void UpdateTroopsNo()
	{
	    // Only races 1 to 3 are recounted.
	    for (int i = 1; i != 4; i++)
	    {

            bool b_was_alive = false;

            if (RaceTroopsNo[i] >= 0)
                b_was_alive = true;

            RaceTroopsNo[i] = GetUnitsNo((eRace)i);

            // A race is out when its count drops below zero after having been zero or more. Losing
            // the player's race ends the match.
            if (b_was_alive && RaceTroopsNo[i] < 0)
            {
                if ((int)PlayerRace == i)//Player loose
                {
                    SwitchMode(eGameMode.GameLost);
                }
                else
                    opponents_alive[i] = false;
            }
	    }

        // A win is declared when no opponent flag is true; once mode is GameWon, later calls still
        // switch but no longer raise onGameWon.
        bool b_all_dead = true;

        for (int i = 0; i != opponents_alive.Length; i++)
            if (opponents_alive[i] == true)
                b_all_dead = false;

        if (b_all_dead == true)
            SwitchMode(eGameMode.GameWon);
	}

    void EvUnitCreated(Unit unit)
    {
        units.Add(unit);
    }

    void EvUnitDestroyed(Unit unit)
    {
        if (units.Contains(unit))
            units.Remove(unit);
    }

    void EvGameWon()
    {
        LevelUnlockChain.LevelCompleted(LevelID);
        AdMobAndroid.destroyBanner();
    }

    void EvGameOver()
    {
        GameMenuSystem.singleton.OpenPage(GameMenuSystem.singleton.GameLostPage);
        AdMobAndroid.destroyBanner();
    }
}
