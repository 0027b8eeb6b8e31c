/*
 * Drives one race's computer opponent. While play is on, Update counts down a randomized timer,
 * and each time it runs out DecisionTick sorts the owned bases into upgrade, grow and attack
 * candidate lists. It then picks a strategy by a weighted draw and upgrades or sends troops from a
 * random candidate. The static onBaseRaceChanged event keeps the owned-base list, and game start,
 * resume, pause, win and loss events switch play on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour {

	/// <summary>
	/// Seconds left until the next DecisionTick. Player sends shorten it, and some attacks
	/// overwrite it.
	/// </summary>
	private float move_decision_timer;
	private float half_move_decision_interval;

	public eRace _Race;
	[Header("Config")]
	public float _MoveDecisionInterval = 4f;
	public int _MaxUpgradeLevel = 2;

	[Header("Weights")]
	public float _UpgradeWeight = 1f;
	public float _GrowWeight = 1f;
	public float _AttackWeight = 1f;
	public float _EmptyWeight = 1f;

	[Header("Attack Modifiers")]
	public float _AttackMax = 2f;
	public float _AttackIncrease = 0.1f;
	public int _TroopsNoTreshold = 20;

	private bool play = false;

	/// <summary>
	/// Player sends that can still pull the next decision earlier. It is reset to 10 at every
	/// decision.
	/// </summary>
	private int player_floods_counter = 0;

	public enum eStrategy {
		none,
		growth,//maximize growth
		attack,//on best chance
		reinforce,//tower overtaken or during threat
		upgrade
	}

	/// <summary>
	/// Weighted draw, cleared and refilled with strategy names and weights on every decision.
	/// </summary>
	private WeightedRandom WagiStrategii;
										
	/// <summary>
	/// AICost components of the bases currently owned by _Race, maintained by EvOnBaseRaceChanged.
	/// The three candidate lists below are rebuilt from it on each tick.
	/// </summary>
	private List<AICost> bases = new List<AICost>();
	private List<AICost> bases_ready_to_upgrade = new List<AICost>();
	private List<AICost> bases_ready_to_grow = new List<AICost>();
	private List<AICost> bases_ready_to_attack = new List<AICost>();

	/// <summary>
	/// Static, so every AI instance hears every base change and filters by its own _Race.
	/// </summary>
	public static System.Action<Base> onBaseRaceChanged;

	void Start() {
		WagiStrategii = new WeightedRandom();

		half_move_decision_interval = _MoveDecisionInterval / 2f;
		move_decision_timer = _MoveDecisionInterval;
	}

	void OnEnable() {
		Game.onGameStart += evEnableAI;
		Game.onGameResume += evEnableAI;
		Game.onGamePause += evDisableAI;
		Game.onGameWon += evDisableAI;
		Game.onGameOver += evDisableAI;
		Game.onPlayerSendTroops += evPlayerSendTroops;
		onBaseRaceChanged += EvOnBaseRaceChanged;
	}

	void OnDisable() {
		Game.onGameStart -= evEnableAI;
		Game.onGameResume -= evEnableAI;
		Game.onGamePause -= evDisableAI;
		Game.onGameWon -= evDisableAI;
		Game.onGameOver -= evDisableAI;
		Game.onPlayerSendTroops -= evPlayerSendTroops;
		onBaseRaceChanged -= EvOnBaseRaceChanged;
	}

	void evEnableAI() {
		play = true;
	}

	void evDisableAI() {
		play = false;
	}

	/// <summary>
	/// Each player send, up to 10 per decision, brings the next decision forward by 7.5% of the
	/// interval, e.g. 0.3 s with the default 4 s.
	/// </summary>
	void evPlayerSendTroops() {
		//assist AI when player sends troops
		if (player_floods_counter > 0) {
			move_decision_timer -= _MoveDecisionInterval * 0.075f;
			player_floods_counter--;
		}
	}

	void Update() {
		if (!play) return;

		move_decision_timer -= Time.deltaTime;
		if (move_decision_timer < 0f) {
			// Three slow sines with different offsets and frequencies are averaged into [-1, 1],
			// giving a smooth drift in pace over time.
			float sine_sum = Mathf.Sin(Time.time * 0.01f) + Mathf.Sin((10f + Time.time) * 0.02f) + Mathf.Sin((130f + Time.time) * 0.034f); sine_sum /= 3f;
			// With interval 4 the upper bound moves between 2 and 6 s. For example, sine_sum 0
			// gives 4, so the next wait is drawn from 0.5 to 4 s.
			float timer = _MoveDecisionInterval - sine_sum * half_move_decision_interval;
			move_decision_timer = Random.Range(0.5f, timer);

			player_floods_counter = 10;

			DecisionTick();
		}
	}

	void DecisionTick() {
		if (bases.Count == 0) return;

		//setup lists
		bases_ready_to_upgrade.Clear();
		for (int i = 0; i != bases.Count; i++) {
			if (bases[i].host.isUpgradeReady(_MaxUpgradeLevel)) {
				bases_ready_to_upgrade.Add(bases[i]);
			}
		}

		// Cost lists are refreshed before the empty and attack target checks below read them.
		for (int i = 0; i != bases.Count; i++) {
			bases[i].UpdateCostLists();
		}

		bases_ready_to_grow.Clear();
		for (int i = 0; i != bases.Count; i++) {
			if (bases[i].isEmptyTargetAvailable()) {
				bases_ready_to_grow.Add(bases[i]);
			}
		}

		bases_ready_to_attack.Clear();
		for (int i = 0; i != bases.Count; i++) {
			if (bases[i].isAttackTargetAvailable()) {
				bases_ready_to_attack.Add(bases[i]);
			}
		}

		//pick the action
		WagiStrategii.Clear();
		// none is always in the draw, so the AI can idle even when actions are available.
		WagiStrategii.AddValue(eStrategy.none.ToString(), _EmptyWeight);
		if (bases_ready_to_upgrade.Count > 0) { WagiStrategii.AddValue(eStrategy.upgrade.ToString(), _UpgradeWeight); }
		if (bases_ready_to_grow.Count > 0) { WagiStrategii.AddValue(eStrategy.growth.ToString(), _GrowWeight); }
		if (bases_ready_to_attack.Count > 0) { WagiStrategii.AddValue(eStrategy.attack.ToString(), Mathf.Max(_AttackWeight, 0f)); }
		string strategy_name = WagiStrategii.GetRandom();

		//perform the action
		if (strategy_name == AI.eStrategy.upgrade.ToString()) {
			int upgrade_base = Random.Range(0, bases_ready_to_upgrade.Count);
			bases_ready_to_upgrade[upgrade_base].host.Upgrade();
			IncreaseAttack();
		}

		if (strategy_name == AI.eStrategy.growth.ToString()) {
			int empty_base = Random.Range(0, bases_ready_to_grow.Count);
			//no growth without troops - to save the troops for the attack
			if (bases_ready_to_grow[empty_base].host._Troops < _TroopsNoTreshold + Random.Range(-5,5)) { return; }
			Base target_base_empty = bases_ready_to_grow[empty_base].getRandomEmpty(2);
			if (target_base_empty != null) {
				bases_ready_to_grow[empty_base].host.SendTroops(target_base_empty);
			}
			IncreaseAttack();
		}

		if (strategy_name == AI.eStrategy.attack.ToString()) {
			int enemy_base = Random.Range(0, bases_ready_to_attack.Count);
			int troops_threshold = _TroopsNoTreshold / 2;
			// The default threshold of 20 gives a half of 10, so the required troops vary from 10
			// to 29.
			if (bases_ready_to_attack[enemy_base].host._Troops < _TroopsNoTreshold + Random.Range(-troops_threshold,troops_threshold)) { return; }
			Base target_base_enemy = bases_ready_to_attack[enemy_base].getRandomEnemy(3);
			if (target_base_enemy != null) {
				//0.3 - probability in range [0...1] at which decision timer's going to be shorter next base attack
				if (bases_ready_to_attack[enemy_base].host._Troops > troops_threshold && Random.value < 0.3f) { 
					move_decision_timer = Random.Range(1f, 3f);
				}
				bases_ready_to_attack[enemy_base].host.SendTroops(target_base_enemy);
			}
		}
	}

	/// <summary>
	/// Each upgrade or growth raises the attack weight by _AttackIncrease, capped at _AttackMax.
	/// With the defaults it goes from 1 to 2 after ten steps.
	/// </summary>
	void IncreaseAttack() {
		_AttackWeight = Mathf.Min(_AttackWeight + _AttackIncrease, _AttackMax);
	}

	/// <summary>
	/// Bases that join _Race are appended, and bases that leave it are dropped.
	/// </summary>
	void EvOnBaseRaceChanged(Base _base) {
		AICost base_cost = _base.GetComponent<AICost>();
		if (_base._Race == _Race) {
			bases.Add(base_cost);
		} else {
			if (bases.Contains(base_cost)) {
				bases.Remove(base_cost);
			}
		}
	}

	void OnGUI() {
		GUILayout.BeginVertical();
		GUILayout.EndVertical();
	}

}
