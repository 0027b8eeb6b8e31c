using UnityEngine;

/// <summary>
/// showTitle is first, so the menu opens the title on the first launch.
/// </summary>
public enum eMainMenuStatus {
	showTitle,
	startTitle,
	levelSelector
}
