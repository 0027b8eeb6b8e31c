/*
 * Handles left and right foot contacts. Each one emits a single white particle just above that
 * foot from the shared particle system in Commons, then plays the next footstep sound.
 */
using UnityEngine;

public class UnitFx : MonoBehaviour {
	public	Transform		_FootR;
	public	Transform		_FootL;

	ParticleSystem			foot_particles;

	void Start() {
		foot_particles = Commons._Singleton._SoliderFootParticles;
	}
	
	void FootHitL()
	{
		foot_particles.Emit( _FootL.position + Vector3.up * 0.1f, Vector3.zero, 1.0f, 10.0f, Color.white );
		Sfx.singleton.PlayFootSteeps();
	}

	void FootHitR()
	{
		foot_particles.Emit( _FootR.position + Vector3.up * 0.1f, Vector3.zero, 1.0f, 10.0f, Color.white );
		Sfx.singleton.PlayFootSteeps();
	}
}
