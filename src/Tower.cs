/*
 * Turns the Base on the same object into an arrow tower. Start subscribes to the base's race and
 * level changes, which set the enemy layer mask and the reload time. Each frame that the game is
 * not paused, it finds nearby units and picks the nearest one beyond _MinimumRange. If the tower
 * is loaded and the base has troops, it spawns an Arrow for its race aimed at that unit. Shooting
 * clears loaded, and Invoke sets it again after _ShootRatio seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tower : MonoBehaviour {
	public	float			_MinimumRange = 7.0f;
	public	float			_Range = 20.0f;
	public	float			_ShootRatio = 2.0f;
	public	Transform		_Bow;

	List<Unit>		in_range = new List<Unit>();

	Base 			host;
	bool			loaded = false;
	int				physics_layer;	

	bool			m_play = true;

	// Use this for initialization
	void Start()
	{
		host = gameObject.GetComponent<Base>();

		host.onRaceChanged += onRaceChanged;
		host.onLevelChanged += onLevelChanged;
		// Current values are applied once here, so the layer mask and reload time are set before
		// the first Reload below.
		onRaceChanged( host._Race );
		onLevelChanged( host._Level );
		
		Reload();
	}
	void OnEnable()
	{
	 	Game.onGamePause += onGamePause;
	 	Game.onGameResume += onGameResume;
	}
	void OnDisable()
	{
	 	Game.onGamePause -= onGamePause;
	 	Game.onGameResume -= onGameResume;
	}
	void onGamePause()
	{
		m_play = false;
	}
	
	void onGameResume()
	{
		m_play = true;
	}
	// Update is called once per frame
	void Update () {
		if( !m_play )
			return;

		// The sphere radius is _Range plus 10, and no upper distance check follows, so any unit
		// inside this larger sphere can be targeted.
		Collider[] nearfar = Physics.OverlapSphere( transform.position, _Range + 10.0f, physics_layer );
		if( nearfar.Length > 0  &&  host._Troops > 0 )
		{
			int nearest = -1;
			float nearest_distance = 100000.0f;
			float d = 0.0f;
			for( int i = 0; i != nearfar.Length; i++ )
			{
				d = Vector3.Distance( transform.position, nearfar[i].transform.position );
				// Units nearer than _MinimumRange are skipped; if every hit is that close, nearest
				// stays -1 and nothing is fired.
				if( d > _MinimumRange && d < nearest_distance )
				{
					nearest_distance = d;
					nearest = i;
				}
			}

			if( loaded  &&  nearest != -1 )
				Shoot( nearfar[nearest].gameObject );
		}
	}

	void	Shoot( GameObject target )
	{
		loaded = false;

		GameObject arrow = (GameObject) Instantiate( Commons._Singleton._ArrowPrefabs[ (int)host._Race ], _Bow.position, Quaternion.identity );
		Arrow arrow_script = arrow.GetComponent<Arrow>();
		if( arrow_script != null )
			arrow_script.SetTarget( target, host._Level );

		Sfx.singleton.PlayArrowShoot();

		Reload();
	}
	
	void	Reload()
	{
		Invoke( "_Load", _ShootRatio );
	}
	void	_Load()
	{
		loaded = true;
	}

	void	OnDrawGizmos()
	{
	}

	public	void	onRaceChanged( eRace race )
	{
		// Starts from all three unit layers and subtracts the layer Commons._UnitLayers gives for
		// this race; with eRace.None all three stay targetable.
		physics_layer = ( 1 << LayerMask.NameToLayer("UnitRed") ) + ( 1 << LayerMask.NameToLayer("UnitBlue") ) + ( 1 << LayerMask.NameToLayer("UnitGreen") );
		if( race != eRace.None )
			physics_layer -= ( 1 << Commons._Singleton._UnitLayers[ (int)race ] );
	}
	public	void	onLevelChanged( int _level )
	{
		// The level indexes the table directly and must stay in bounds. The new delay only applies
		// at the next Reload, because a pending Invoke keeps its old delay.
		_ShootRatio = Commons._Singleton._TowerShootSpeed[ _level ];
	}
}
