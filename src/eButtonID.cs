/*
 * Enumerates identifiers for buttons covering menus, level navigation, pausing, restarting and
 * upgrades.
 */
using UnityEngine;

public enum eButtonID {
	SelectMe,
	StartGame,
	PrevLevel,
	NextLevel,
	ExitStartScreen,
	UpgradeButton,
	PauseGame,
	ResumeGame,
	ExitToMenu,
	RestartGame,
	LevelSelector,
	RedLogo
}
