using System.IO;
using UnityEngine;
using Xunit;

// The player's state is static, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does and plays it by the example's typed input.</summary>
static class Play
{
    public static string Prefs;

    /// <summary>A fresh launch: a new save file, the title as the first menu status, a seeded Random.</summary>
    public static void Boot()
    {
        Prefs = Path.GetTempFileName();
        SaveGame.MainMenuStartStatus = eMainMenuStatus.showTitle;
        Program.Start(Prefs);
        UnityEngine.Random.seed = 7;
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
            // A script's exception is reported and play goes on, as in Unity: no test may cause one.
            Assert.DoesNotContain(Player.Log, l => l.StartsWith("error"));
        }
    }

    /// <summary>Boots, loads the level and plays until the match runs.</summary>
    public static void Match(int level = 1)
    {
        Boot();
        Application.LoadLevel("Level" + level);
        Run("wait 0.05");
        while (Game.singleton.mode != eGameMode.Game) Run("wait 0.1");
    }

    /// <summary>Boots and opens level selection from the title.</summary>
    public static void LevelSelection()
    {
        Boot();
        Run("wait 1.5", "tap StartButton", "wait 1.5");
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static Base Base(string name) { return Find(name).GetComponent<Base>(); }
    public static int Said(string line) { return Player.Log.FindAll(l => l == line).Count; }
    public static bool Saw(string start) { return Player.Log.Exists(l => l.StartsWith(start)); }
    public static Vector3 GuiCamera { get { return MenuSystem.singleton.GUICamera.transform.position; } }
}
