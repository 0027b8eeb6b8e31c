/*
 * Flies a projectile from its launch point to a target GameObject along a straight line lifted by
 * a height curve, then damages any Unit on the target and spawns a hit effect. Flight starts only
 * after SetTarget.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public float _Speed = 1f;
	public AnimationCurve _FlyHeight;

	private GameObject target;
	private Vector3 dir;
	private float fly_timer;
	private Vector3 start_position;
	private Vector3 prev_position;
	private bool fired = false;
	private int level;

	void Start () {

	}
	
	void Update () {
		if (target != null) {
			// fly_timer grows by deltaTime, so flight takes about one second. It aims at the
			// target's current position each frame, so it follows a moving target.
			Vector3 new_position = Vector3.Lerp(start_position, target.transform.position, fly_timer);
			// The curve is sampled at the same flight fraction and scaled to 10 units of height.
			new_position += Vector3.up * (_FlyHeight.Evaluate(fly_timer) * 10f);
			transform.position = new_position;
			fly_timer += Time.deltaTime;
			if (fly_timer >= 1f) { TargetHit(); }
			// Faces along the movement since the last frame.
			Vector3 arrow_dir = (new_position - prev_position).normalized;
			transform.LookAt(new_position + arrow_dir);
			prev_position = new_position;
		}
		else if (fired) {
			Destroy(gameObject);
		}
	}

	void TargetHit() {
		Unit unit = target.GetComponent<Unit>();
		// Damage equals the level given to SetTarget. Targets without a Unit only get the effect.
		if (unit != null) { unit.TakeDamage(level); }
		GameObject hit_sfx = (GameObject)Object.Instantiate(Commons._Singleton._ArrowHit);
		hit_sfx.transform.position = transform.position;
		Object.Destroy(hit_sfx, 3f);
		Destroy(gameObject);
	}

	public void SetTarget(GameObject target, int _level) {
		this.target = target;
		this.level = _level;

		dir = transform.forward;
		fly_timer = 0f;
		start_position = transform.position;
		prev_position = start_position;
		fired = true;
	}
}
