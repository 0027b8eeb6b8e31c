/*
 * Sets up Unity Ads once and keeps this object across scene loads. ShowUnityAd shows a ready ad on
 * its second call, then on every fifth call after that.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsScript : MonoBehaviour 
{
	public static int counter;
	void Awake()
	{
		DontDestroyOnLoad(gameObject) ;
		Advertisement.debugLevel = Advertisement.DebugLevel.None;
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID" , false	);
		counter = 2;
	}

	public static void ShowUnityAd()
	{
		counter -- ;
		if(counter <= 0)
		{
			counter = 5;
		
			if(Advertisement.isReady())
				Advertisement.Show();

		}
	}
}
