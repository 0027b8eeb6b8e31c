/*
 * Scrolls TargetCamera by dragging with the left mouse button, with momentum. The drag only counts
 * between Game's start event and its win or loss event. Each held frame adds the pointer's
 * movement since the previous frame to a velocity. The camera then keeps gliding while that
 * velocity shrinks by a tenth every frame.
 */
using UnityEngine;

public class SwipeCtrl : MonoBehaviour {
	public Camera TargetCamera;
	bool grabbed = false;
	Vector3 grab_pos = Vector3.zero;
	Vector3 screen_size = Vector3.zero;
	Vector3 velocity = Vector3.zero;
	bool play = false;
	
	// Use this for initialization
	void Start () {
		// Reciprocals turn pixel coordinates into 0 to 1 screen fractions in MouseToWorld, with
		// the mouse's vertical axis mapped onto z.
		screen_size = new Vector3( 1.0f / Screen.width, 1.0f, 1.0f / Screen.height );
	}

	void OnEnable()
	{
	 	Game.onGameStart += onGameStart;
	 	Game.onGameOver += onGameEnd;
	 	Game.onGameWon += onGameEnd;
	}

	void OnDisable()
	{
	 	Game.onGameStart -= onGameStart;
	 	Game.onGameOver -= onGameEnd;
	 	Game.onGameWon -= onGameEnd;
	}

	void onGameStart()
	{
		play = true;
	}
	void onGameEnd()
	{
		play = false;
	}
	// Update is called once per frame
	void Update () {
		if( play )
		{
			if( Input.GetMouseButtonDown( 0 ) )
			{
				grabbed = true;
				grab_pos = MouseToWorld();
			}

			if( Input.GetMouseButton( 0 ) && grabbed )
			{
				Vector3 world_pos = MouseToWorld();

				// The drag is reversed and scaled by 6, and steps shorter than 0.02 after scaling
				// are dropped as jitter.
				Vector3 dv = ( grab_pos - world_pos ) * 6.0f;
				if( dv.magnitude < 0.02f )
					dv = Vector3.zero;
				velocity += dv;

				grab_pos = world_pos;

			}
			if( Input.GetMouseButtonUp( 0 ) )
				grabbed = false;
		}

		// This runs even when play is false, so leftover velocity still coasts to a stop after the
		// game ends.
		TargetCamera.transform.position += velocity;
		velocity *= 0.9f;
	}

	Vector3 MouseToWorld()
	{
		Vector3 pos = screen_size;
		pos.x *= Input.mousePosition.x;
	    pos.z *= Input.mousePosition.y;

	    print( pos ); 

	    return pos;
	}
}
