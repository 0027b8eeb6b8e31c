/*
 * Plays one-shot sound clips at this object's position through AudioSource.PlayClipAtPoint. Other
 * scripts such as Tower and UnitFx reach it through the static singleton that Awake assigns.
 * Footsteps cycle through their clips in order, while attacks pick a random clip. The fight,
 * victory and defeat sounds can be delayed by calling their private players through Invoke by
 * name.
 */
using UnityEngine;

public class Sfx : MonoBehaviour
{
	static public	Sfx			singleton;
	/// <summary>
	/// Index of the next footstep clip to play, wrapped back to zero after the last entry of
	/// _FootstepsRR.
	/// </summary>
	int footsteepsRR;

	public	AudioClip[]			_Attack;
	public AudioClip[]			_FootstepsRR;
	public AudioClip			_ButtonPush;
	public AudioClip			_MenuOpen;
	public AudioClip			_MenuClose;
	public AudioClip			_Fight;
	public AudioClip			_Upgrade;
	public AudioClip			_Victory;
	public AudioClip			_YouLoose;
	public AudioClip			_MeleeCombat;
	public AudioClip			_ArrowCombat;
	public AudioClip			_ArrowShoot;
	public AudioClip			_ShowTarget;

	private void Awake()
	{
		// Each Awake overwrites the reference, so the last Sfx to wake is the one every caller
		// uses.
		singleton = this;
	}

	void Update ()
	{
	
	}

	public	void	PlayFootSteeps()
	{
		AudioSource.PlayClipAtPoint( _FootstepsRR[ footsteepsRR ], transform.position, 0.5f );
		// With three clips the index runs 0, 1, 2, 0; an empty array throws on the indexing above
		// before this line runs.
		footsteepsRR = ( footsteepsRR + 1 ) % _FootstepsRR.Length;
	}
	public	void	PlayAttack()
	{
		// Integer Random.Range excludes its maximum, so every index from 0 to Length-1 can be
		// chosen.
		AudioSource.PlayClipAtPoint( _Attack[ Random.Range( 0, _Attack.Length ) ], transform.position );
	}
	public	void	PlayButton()
	{
		AudioSource.PlayClipAtPoint( _ButtonPush, transform.position );
	}
	public	void	PlayMenuOpen()
	{
		AudioSource.PlayClipAtPoint( _MenuOpen, transform.position );
	}
	public	void	PlayMenuClose()
	{
		AudioSource.PlayClipAtPoint( _MenuClose, transform.position );
	}
	public	void	PlayMeleeCombat()
	{
		AudioSource.PlayClipAtPoint( _MeleeCombat, transform.position );
	}
	public	void	PlayArrowCombat()
	{
		AudioSource.PlayClipAtPoint( _ArrowCombat, transform.position );
	}
	public	void	PlayArrowShoot()
	{
		AudioSource.PlayClipAtPoint( _ArrowShoot, transform.position );
	}

	public	void	PlayFight( float delay )
	{
		// Invoke finds the method by its string name, so renaming _PlayFight without changing this
		// string silently drops the sound.
		Invoke( "_PlayFight", delay );
	}
	void	_PlayFight()
	{
		AudioSource.PlayClipAtPoint( _Fight, transform.position );
	}
	public	void	PlayUpgradeFight( )
	{
		AudioSource.PlayClipAtPoint( _Upgrade, transform.position );
	}
	public	void	PlayVictory( float delay )
	{
		Invoke( "_PlayVictory", delay );
	}
	void	_PlayVictory()
	{
		AudioSource.PlayClipAtPoint( _Victory, transform.position );
	}
	public	void	PlayYouLoose( float delay )
	{
		Invoke( "_PlayYouLoose", delay );
	}
	public	void	PlayTargetShow(  )
	{
		AudioSource.PlayClipAtPoint( _ShowTarget, transform.position );
	}
	void	_PlayYouLoose()
	{
		AudioSource.PlayClipAtPoint( _YouLoose, transform.position );
	}
}
