/*
 * Shows rank sprites up to a level and tints them all with a race colour.
 */
using UnityEngine;

public class RankBanner : MonoBehaviour 
{
    public SpriteRenderer[] _Ranks;

	void OnEnable () 
    {
	}
	
	void OnDisable () 
    {
	}



    public void onLevelChanged(int level)
    {
        for (int i = 0; i != _Ranks.Length; i++)
        {
            // Index i shows when i <= level, so level 0 shows one sprite and a negative level
            // none.
            if (i <= level)
            {
                _Ranks[i].enabled = true;
            }
            else
            {
                _Ranks[i].enabled = false;
            }
        }
    }

    public void onRaceChanged(eRace race)
    {
        for (int i = 0; i != _Ranks.Length; i++)
        {
            // The race's enum value indexes Commons._BannerColors, so that array needs an entry
            // per race.
            _Ranks[i].color = Commons._Singleton._BannerColors[(int)race];
        }
        
    }

}
