using UnityEngine;

/// <summary>
/// A GUIPage that adds no behaviour beyond the base page.
/// </summary>
public class EmptyPage : GUIPage
{
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
