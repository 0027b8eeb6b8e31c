using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    public SaveTests()
    {
        Player.Reset();
        Player.PrefsFile = Path.GetTempFileName();
    }

    [Fact]
    public void LevelCompletedTurnsALockedNextLevelIntoUnlocking()
    {
        SaveGame.setLevelStatus(2, eLevelStatus.locked);
        LevelUnlockChain.LevelCompleted(1);
        Assert.Equal((int)eLevelStatus.unlocking, PlayerPrefs.GetInt("LStatus_02"));
    }
}
