/*
 * A selection marker whose Animator "Selected" bool is cleared on enable and set by HideMe. _Alpha
 * is copied to _RootElement every frame, and Hide destroys the object after the frame ends.
 */
using UnityEngine;
using System.Collections;

public class BaseSelector : MonoBehaviour {

	Animator controller;

	public GUIVisualElement _RootElement;

	public float _Alpha;

	void Start () {
		_RootElement.Alpha = 0;
	}
	
	void OnEnable () {
		controller = GetComponent<Animator>();
		controller.SetBool("Selected", false);

        Sfx.singleton.PlayMenuClose();
	}
	
	void Update() {	
		_RootElement.Alpha = _Alpha;
	}

	public void HideMe(){
		controller.SetBool("Selected", true);
		Sfx.singleton.PlayMenuOpen();
	}

	public void Hide(){
		StartCoroutine(WaitDisable());
	}

	IEnumerator WaitDisable(){
		yield return new WaitForEndOfFrame();
		Destroy(this.gameObject);
	}
}
