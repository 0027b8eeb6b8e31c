/*
 * Lists level states; undefined is first, so it is the zero default value.
 */
using UnityEngine;

public enum eLevelStatus {
	undefined,
	locked,
	unlocking,
	unlocked
}
