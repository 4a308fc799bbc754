/*
 * Makes this object's Animator run on unscaled time, so it keeps animating while Time.timeScale is
 * 0.
 */
using UnityEngine;

public class PauseAniScript : MonoBehaviour {

    Animator _animator;

	// Use this for initialization
	void Start () {
        _animator = this.gameObject.GetComponent<Animator>();
        if (_animator == null) return;
        _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
	}

}
