using UnityEngine;

/// <summary>
/// Indexes the per-race tables (unit prefabs, layers, colours, materials), so the order is fixed.
/// </summary>
public enum eRace {
	None,
	Red,
	Blue,
	Green
}
