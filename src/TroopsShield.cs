/*
 * Keeps a shield sprite tinted with its race's banner colour and pinned, unrotated, over this
 * object's HUD position. For the player's race it builds a two-step GoKit tween chain that flashes
 * the shield to the pushed-button colour and back. EnableBlink starts that chain, and the
 * completion handler keeps restarting it until DisableBlink is called or the level reaches the
 * maximum.
 */
using UnityEngine;

public class TroopsShield : MonoBehaviour {
	public	SpriteRenderer		_Shield;

	GoTweenChain	chain = null;
	bool			blink_enabled = false;

	/// <summary>
	/// This is exposed as a property so that the GoTween colorProp can animate the shield colour by
	/// its name.
	/// </summary>
	public Color				sprite_color {
		get {
			return _Shield.color;	
		}
		set {
			_Shield.color = value;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void	OnDestroy()
	{
		if( chain != null )
			chain.destroy();
	}

	void LateUpdate()
	{
		_Shield.transform.position = GameGUI.singleton.getWorld2HUD( transform.position, 10.0f );
		_Shield.transform.rotation = Quaternion.identity;
	}

	int level;
	public Color org_shield_color;

	public	void	onLevelChanged( int _level )
	{
		level = _level;
	}
	public	void	onRaceChanged( eRace race )
	{
		_Shield.color = Commons._Singleton._BannerColors[ (int)race ];
		org_shield_color = Commons._Singleton._BannerColors[ (int)race ];

		if( Game.singleton == null )
			return;

		// Any previous chain is destroyed before the race checks, so switching away from the
		// player's race stops the blink.
		if( chain != null )
			chain.destroy();

		if( race != Game.singleton.PlayerRace )
			return;

		if( !Application.isPlaying )
			return;

		chain = new GoTweenChain();
		chain.id = 1;
		chain.append( new GoTween( this, 0.3f, new GoTweenConfig().colorProp( "sprite_color", Commons._Singleton.PushedButtonTextColor, false ).setEaseType( GoEaseType.CubicInOut ), null ) );
		chain.append( new GoTween( this, 0.2f, new GoTweenConfig().colorProp( "sprite_color", org_shield_color, false ).setEaseType( GoEaseType.CubicInOut ), null ) );

		blink_enabled = false;
		// The looping happens here: after each completed pass the chain restarts only while
		// blink_enabled is still set.
		chain.setOnCompleteHandler( f =>
		{
			if( blink_enabled )
				chain.restart( true );
		});
	}
	public	void	EnableBlink()
	{
		// At or above MaxLevel, blinking is refused and switched off, though a pass already
		// running still finishes.
		if( level >= Commons._Singleton.MaxLevel )
		{
			blink_enabled = false;
			return;
		}

		// The chain restarts only when blinking goes from off to on, so repeated calls do not
		// reset a blink already in progress.
		if( !blink_enabled )
			if( chain != null )
				chain.restart( true );

		blink_enabled = true;
	}
	public	void	DisableBlink()
	{
		blink_enabled = false;
	}
}
