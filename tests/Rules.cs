using UnityEngine;
using Xunit;

public class Rules
{
    public static Unit MakeUnit(eRace race, int troops)
    {
        Unit unit = ((GameObject)Object.Instantiate(Commons._Singleton.UnitPrefabs[(int)race])).GetComponent<Unit>();
        unit.TroopsNo = troops;
        unit.SetRace(race);
        return unit;
    }
}
