/*
 * Plays one randomly chosen track from Msx at start and exposes that track's volume as Volume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
    public static MusicManager singleton;

    public AudioSource[] Msx;

    public float Volume
    {
        get
        {
            return Msx[los].volume;
        }
        set
        {
            Msx[los].volume = value;
        }
    }
    int los;
	void Start ()
    {       
        singleton = this;

        los = Random.Range(0, Msx.Length);
        Msx[los].Play();
        Msx[los].mute = false;
      
	}

    public void FadeOut()
    {
        // The config addresses Volume by its property name with target 0, so renaming the property
        // would break the fade.
        Go.to(this, 0.4f, new GoTweenConfig().floatProp("Volume", 0f).setEaseType(GoEaseType.Linear));
    }
}
