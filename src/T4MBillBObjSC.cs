/*
 * Holds Renderer and Transform references, hidden from the Inspector, for other scripts to fill in
 * and read.
 */
using UnityEngine;

public class T4MBillBObjSC: MonoBehaviour {

	[HideInInspector]
	public Renderer Render;
	
	[HideInInspector]
	public Transform Transf;
}
