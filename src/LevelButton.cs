/*
 * Sets up a level button from its saved level status when it starts: a locked level leaves the
 * button off and an unlocked one turns it on. An unlocking level stays off and assigns
 * onOpeningDone, which spawns the unlock effect, saves the level as unlocked, turns the button on
 * and pulses its label.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	public int _LevelID;
	public GameObject _UnlockFXPrefab;

	eLevelStatus _status;
	ClickButton _button;

	public delegate void voidDelegate();
	/// <summary>
	/// Assigned only in the unlocking state; OpenAsUnlocking clears it first, so invoking it opens
	/// the level once.
	/// </summary>
	public voidDelegate onOpeningDone;

	GoTweenChain unlocked_fx_tween;

	void Start () {
		_button = GetComponent<ClickButton>();
		SetCurrentStatus( SaveGame.getLevelStatus(_LevelID) );
	}

	/// <summary>
	/// The pulse chain repeats without end, so it is destroyed along with this object.
	/// </summary>
	void OnDestroy() {
		if ( unlocked_fx_tween != null )
			unlocked_fx_tween.destroy();
	}

	void SetCurrentStatus( eLevelStatus _new_status ) {
		if ( _new_status == eLevelStatus.locked )
			InitAsLocked();
		if ( _new_status == eLevelStatus.unlocking )
			InitAsUnlocking();
		if ( _new_status == eLevelStatus.unlocked )
			InitAsUnlocked();
	}

	void InitAsLocked() {
		_button.TurnOnOff(false);
	}

	void InitAsUnlocking() {
		_button.TurnOnOff( false );
		onOpeningDone = OpenAsUnlocking;
	}

	void InitAsUnlocked() {
		_button.TurnOnOff( true );
	}

	void OpenAsUnlocking(){
		onOpeningDone = null;
		GameObject new_fx = (GameObject) Instantiate(_UnlockFXPrefab);
		new_fx.transform.position = transform.position;

		SaveGame.setLevelStatus(_LevelID, eLevelStatus.unlocked);
		_button.TurnOnOff( true );
		// Setting iterations to -1 repeats the grow-then-shrink chain indefinitely.
		unlocked_fx_tween = new GoTweenChain( new GoTweenCollectionConfig().setIterations( -1 ) );
		ClickButton btn = GetComponent<ClickButton>();
		unlocked_fx_tween.append( new GoTween( btn.Label.transform, 0.25f, new GoTweenConfig().scale( Vector3.one * 1.35f ) ) );
		unlocked_fx_tween.append( new GoTween( btn.Label.transform, 0.25f, new GoTweenConfig().scale( Vector3.one * 1.0f ) ) );
		unlocked_fx_tween.play();
	}
}
