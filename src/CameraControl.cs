/*
 * Moves the camera toward a clamped target every frame. The requested Target is clamped to the
 * horizontal extent of _MinMax and smoothed into a look-at point, and the camera trails that point
 * at offset Delta.
 */
using UnityEngine;



public class CameraControl:MonoBehaviour
{
    public static CameraControl singleton;

    public Vector3 Target=Vector3.zero;

    public Vector3 Delta;

    public Bounds _MinMax = new Bounds();

    Vector3 target_pos;
    Vector3 camera_pos;


    Vector3 target_velocity;
    Vector3 camera_velocity;

	bool play;

    // Use this for initialization
    void Awake()
    {
        singleton = this;

        // target_pos is still zero here, so the camera starts at Delta itself and the first
        // SmoothDamp begins from that offset.
        camera_pos = target_pos + Delta;

    }

    void OnEnable()
    {
        Game.onGameStart+=onGameStart;
        Game.onGameOver+=onGameEnd;
        Game.onGameWon+=onGameEnd;
    }

    void OnDisable()
    {
        Game.onGameStart-=onGameStart;
        Game.onGameOver-=onGameEnd;
        Game.onGameWon-=onGameEnd;
    }

    void onGameStart(){
        play=true;
    }

    void onGameEnd(){
        play=false;
    }

    public void LateUpdate()
    {
        // Only x and z are clamped, so Target.y passes through unchanged, and the clamped values
        // are written back into Target.
        Target.x=Mathf.Clamp(Target.x,_MinMax.min.x,_MinMax.max.x);
        Target.z=Mathf.Clamp(Target.z,_MinMax.min.z,_MinMax.max.z);

        // The look-at point settles in about 0.05 s and the camera in 0.2 s, so the view turns
        // before the camera body catches up.
        target_pos=Vector3.SmoothDamp(target_pos,Target,ref target_velocity,0.05f);

        camera_pos=Vector3.SmoothDamp(camera_pos,target_pos+Delta,ref camera_velocity,0.2f);

        transform.position=camera_pos;
        transform.LookAt(target_pos);
    }

    public Vector3 GetCameraPosition(){
        return target_pos;
    }

    void OnDrawGizmos(){
        Gizmos.DrawWireCube(_MinMax.center,_MinMax.size);
    }

}
