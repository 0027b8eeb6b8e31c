/*
 * Spawns one unit of _Race after the game starts. Start subscribes to Game.onGameStart, and that
 * handler schedules _Desantuj after _Delay seconds. The spawner destroys itself one second after
 * spawning.
 */
using UnityEngine;

public class Desant : MonoBehaviour {

	public eRace _Race;
	public int _TroopsNo ;
	public float _Delay ;
	public Base _Target;

	void Start() {
		Game.onGameStart += Desantuj;	
	}

	void OnDestroy() {
		// Unsubscribing keeps the static event from calling a destroyed spawner.
		Game.onGameStart -= Desantuj;
	}

	void Desantuj() {
		Invoke("_Desantuj",_Delay);
	}

	void _Desantuj () {
		GameObject unit = (GameObject)Instantiate(Commons._Singleton.UnitPrefabs[(int)_Race],transform.position,transform.rotation );
		NavMeshAgent navAgent = unit.GetComponent<NavMeshAgent> ();
		Unit unitScript = unit.GetComponent<Unit> ();
		if (navAgent) {
			navAgent.velocity = transform.forward*10;
			navAgent.destination = _Target._Gate.position ;
			unitScript.TroopsNo = _TroopsNo;
			unitScript.Target = _Target;
			unitScript.SetRace(_Race);
			
			
		}

		Destroy(gameObject,1);
	}
}
