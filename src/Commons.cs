/*
 * Holds game-wide tuning tables, prefabs, materials and colors, and hands them out through the
 * static _Singleton accessor. During play the accessor returns the instance stored in Awake;
 * outside play mode it searches the scene for the object named "#Commons" on every call. The
 * lookup methods branch on eBaseType and index arrays by level or by the integer value of eRace,
 * so each inspector array needs an entry for every index callers pass. Awake also creates a single
 * hidden target marker that every caller of GetTargetMarker shares.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitLevel
{
    public int UpgradePrice;
    public int MaxTroops;
    public float GrowTime; //troops/sec
}

public class Commons : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake, so during play it stays null until that Awake has run.
    /// </summary>
    static Commons singleton;

    public int MaxLevel;
    public UnitLevel[] FactoryLevels;
    public UnitLevel[] TowerLevels;
    public UnitLevel[] LabLevels;
    

    public GameObject SelectionPrefab;
    public GameObject TargetPrefab;

    public GameObject[] UnitPrefabs;
    public GameObject[] _ArrowPrefabs;

    public Color[] _BannerColors;

    public float[] _FactoryDefenseRatio;
    public float[] _TowerDefenseRatio;
    public float[] _LabDefenseRatio;

    public float[] _TowerShootSpeed;
    public int[] _TowerShootDamage;

    public Material[] _FactoryMaterials;
    public Material[] _TowerMaterials;
    public Material[] _LabMaterials;

    /// <summary>
    /// Allocated in Awake with one layer per race slot 0-3.
    /// </summary>
    [HideInInspector]
    public int[] _UnitLayers;
    public ParticleSystem _SoliderFootParticles;
    public GameObject _BaseUpgradeFx;
    public GameObject _FightFx;
    public GameObject _ArrowHit;


    public Color NormalButtonTextColor;
    public Color PushedButtonTextColor;
    public Color AlertButtonTextColor;
    public Color UnlockedButtonTextColor;


    GameObject target;


    public static Commons _Singleton
    {
        get
        {
            // Play mode uses the cached field; in edit mode the by-name lookup repeats the scene
            // search each time the property is read.
            if (Application.isPlaying)
                return singleton;
            else
                return GameObject.Find("#Commons").GetComponent<Commons>();
        }
    }

    void Awake()
    {
        singleton = this;
        // This one instance is what GetTargetMarker returns, so every caller moves and shows the
        // same object rather than getting its own copy.
        target = (GameObject)Instantiate(TargetPrefab);
        target.SetActive(false);


        // Needs a camera tagged as main to exist when this Awake runs.
        Camera.main.transparencySortMode = TransparencySortMode.Orthographic;

        // Slot 0 keeps layer 0, and slots 1-3 take named layers; NameToLayer gives -1 for a layer
        // name that is not defined.
        _UnitLayers = new int[4];
        _UnitLayers[0] = 0;
        _UnitLayers[1] = LayerMask.NameToLayer("UnitRed");
        _UnitLayers[2] = LayerMask.NameToLayer("UnitBlue");
        _UnitLayers[3] = LayerMask.NameToLayer("UnitGreen");
    }

    /// <summary>
    /// level indexes the array directly and must lie within its bounds; for example, Tower with
    /// level 2 returns _TowerDefenseRatio[2], and any other type gets a neutral 1.
    /// </summary>
    public float GetDefenseRatio(eBaseType _type, int level)
    {
        if (_type == eBaseType.Factory)
            return _FactoryDefenseRatio[level];
        else if (_type == eBaseType.Tower)
            return _TowerDefenseRatio[level];
        else if (_type == eBaseType.Lab)
            return _LabDefenseRatio[level];
        else
            return 1;
    }

    public Material GetBuildingMaterial(eBaseType _type, eRace _race)
    {
        // The race's integer value picks the material, so each material array needs one entry per
        // race value.
        if (_type == eBaseType.Factory)
            return _Singleton._FactoryMaterials[(int)_race];
        else if (_type == eBaseType.Tower)
            return _Singleton._TowerMaterials[(int)_race];
        else if (_type == eBaseType.Lab)
            return _Singleton._LabMaterials[(int)_race];
        else
            return null;
    }
    public UnitLevel[] GetUnitLevels(eBaseType _type)
    {
        // Returns the inspector array itself, so changing its elements changes them for every
        // caller; other types get null.
        if (_type == eBaseType.Factory)
            return _Singleton.FactoryLevels;
        else if (_type == eBaseType.Tower)
            return _Singleton.TowerLevels;
        else if (_type == eBaseType.Lab)
            return _Singleton.LabLevels;
        else
            return null;
    }

    public GameObject GetSelectorMarker()
    {
        // Each call creates a new marker that the caller then owns.
        return (GameObject)Instantiate(SelectionPrefab);
    }

    public GameObject GetTargetMarker()
    {
        return target;
    }
}
