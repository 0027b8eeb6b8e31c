/*
 * Testing commands. ClearSave wipes all PlayerPrefs, marks levels 1 through 18 unlocked through
 * SaveGame, and then loads the Menu scene. Win switches the game straight into its won mode.
 */
using UnityEngine;
using System;

/// <summary>
/// The Console Commands. Only used for testing.
/// </summary>

public class Console : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
	
	}

	public void ClearSave(){
		// DeleteAll removes every PlayerPrefs key this application stored, so settings are cleared
		// along with progress.
		PlayerPrefs.DeleteAll();
		// The unlock writes must follow the wipe, or DeleteAll would erase them.
		SaveGame.setLevelStatus(1,eLevelStatus.unlocked);
        SaveGame.setLevelStatus(2, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(3, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(4, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(5, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(6, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(7, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(8, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(9, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(10, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(11, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(12, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(13, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(14, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(15, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(16, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(17, eLevelStatus.unlocked);
        SaveGame.setLevelStatus(18, eLevelStatus.unlocked);

		// The Menu scene is loaded only after the save data has been rewritten.
		Application.LoadLevel("Menu");
	}

	public void Win(){
		Game.singleton.SwitchMode(eGameMode.GameWon);
	}
}
