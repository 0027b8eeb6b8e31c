/*
 * Marks the level after a completed one as unlocking, but only while it is still locked.
 */
using UnityEngine;

public class LevelUnlockChain : MonoBehaviour 
{
    public static void LevelCompleted(int level_id)
    {

        if (SaveGame.getLevelStatus(level_id + 1) == eLevelStatus.locked)
        {
            SaveGame.setLevelStatus(level_id + 1, eLevelStatus.unlocking);
        }
    }
	
}
