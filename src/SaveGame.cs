/*
 * Keeps level status in PlayerPrefs under LStatus_ plus the id with at least two digits, e.g.
 * LStatus_07 for level 7.
 */
using UnityEngine;

public class SaveGame : MonoBehaviour 
{
    public static int SelectedLevelID = 0;


    public static eMainMenuStatus MainMenuStartStatus;

    public static void InitGame()
    {
        if (getLevelStatus(1)==eLevelStatus.locked)
        {
            setLevelStatus(1, eLevelStatus.unlocking);
        }
    }

    public static eLevelStatus getLevelStatus(int level_id)
    {
        // A level never saved reads as status value 1; InitGame moves level 1 to unlocking only if
        // it reads as locked.
        return (eLevelStatus)PlayerPrefs.GetInt("LStatus_" + level_id.ToString("00"), 1);
    }

    public static void setLevelStatus(int level_id, eLevelStatus new_status)
    {
        PlayerPrefs.SetInt("LStatus_" + level_id.ToString("00"), (int)new_status);
    }

}
