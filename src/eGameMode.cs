using UnityEngine;

/// <summary>
/// StartGame is first, so it is what a Game holds before its Start.
/// </summary>
public enum eGameMode {
	StartGame,
	Game,
	Pause,
	GameWon,
	GameLost
}
