/*
 * Names the three base kinds, each with its own Commons level table.
 */
using UnityEngine;

public enum eBaseType {
	Factory,
	Tower,
	Lab
}
