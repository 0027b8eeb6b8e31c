using UnityEngine;

public class GameMenuSystem : MenuSystem
{
	public static GameMenuSystem singleton;

	public GUIPage StartGamePage;
	public GUIPage GameWonPage;
	public GUIPage GamePage;
	public GUIPage GameLostPage;
	public GUIPage PausePage;
	public GUIPage EmptyPage;


	// Use this for initialization
	void Awake () 
	{
		// The singleton is set in Awake so pages can reach it from their own Start and OnEnable.
		singleton = this;
		PrepareAwake();
	}

	// Use this for initialization
	void Start () 
	{
		// The first page opens in Start, after every object's Awake has run.
		OpenPage(StartGamePage);
	}

	// Update is called once per frame
	void Update () 
	{
		base.Update();
	}
}
