using UnityEngine;


/// <summary>
/// Holds frame timing state only; there is no per-frame logic.
/// </summary>
public class FrameRateManager : MonoBehaviour
{
	float lastInterval; // Last interval end time 
	float frames = 0; // Frames over current interval 
	float fps; // Current FPS 

	double oldTime;	
	double deltaTime=0;
	double curTime;
	double updateInterval=0.5f;
	bool show_fps = true;
}
