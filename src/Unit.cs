/*
 * Moves a troop unit toward a target base and resolves what happens to it. While enabled, it
 * follows the Game's pause and resume events and reports its creation and removal. Each frame,
 * once it is within 2.5 of the base's gate, it gives its troops to that base and destroys itself.
 * Tower hits reduce its troop count and destroy it when the count reaches zero.
 */
using UnityEngine;

public class Unit : MonoBehaviour 
{
	int _troops_no;
	Base _target;

	public int TroopsNo 
	{
		get { return _troops_no; }
		// Setting the count also refreshes the floating text, so _TroopsNoText must be assigned
		// before any value is set.
		set {
						_troops_no = value;
						_TroopsNoText.text = _troops_no.ToString ();
				}
	}

	public Base Target
	{
		get { return _target; }	
		set { _target = value; }
	}

	[HideInInspector]
	public eRace _Race;

	public Transform    _ShieldPivot;
	public Transform _Shield;

	public TextMesh _TroopsNoText;

	void Start () {
	}

	void OnEnable()
	{	
		Game.onGamePause += onGamePause;
		Game.onGameResume += onGameResume;
		
		// Invoking an event with no subscribers would throw, hence the null check.
		if(Game.onUnitCreated != null)
			Game.onUnitCreated(this);
	}
	
	void OnDisable()
	{			
		Game.onGamePause -= onGamePause;
		Game.onGameResume -= onGameResume;
		
		if(Game.onUnitDestroyed != null)
			Game.onUnitDestroyed(this);
}

	void onGamePause()
	{
		GetComponent<NavMeshAgent>().Stop(true);
		GetComponent<Animator>().enabled = false;
		
		m_play = false;
	}
	
	void onGameResume()
	{
		GetComponent<NavMeshAgent>().Resume();
		GetComponent<Animator>().enabled = true;
		
		m_play = true;
	}
	
	void Update()
	{
		if(Target != null)
		{
			if(Vector3.Distance(transform.position, Target._Gate.position) < 2.5f)
			{
				_target.DeployTroops(this);
				Destroy(gameObject);
			}
		}
	}

	//called by the tower when the projectile hits the unit.
	public void TakeDamage( int level)
	{
		// The damage is looked up in a per-level table, so level must be a valid index into
		// _TowerShootDamage.
		TroopsNo -= Commons._Singleton._TowerShootDamage[level] ;
		
		Sfx.singleton.PlayArrowCombat();
		
		if (TroopsNo <= 0)
			{
				Destroy(gameObject);
			}
	}

	public void SetRace(eRace race)
	{
		_Race = race;

		TroopsShield shield = _ShieldPivot.GetComponent<TroopsShield>();
		shield.onRaceChanged (_Race);
		gameObject.layer = Commons._Singleton._UnitLayers [(int)_Race];
	}

	bool m_play;
}
