/*
 * Moves a tail effect from one object's world position to another's. InitWithGameObject stores
 * both objects and sets TweenPosition to play for 0.5 seconds with no delay. A coroutine then
 * waits out _lifeTime, activates the target and destroys this object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TweenPosition))]
public class ParticleTailController : MonoBehaviour {

    
    private TweenPosition _tweenPosition;

    private GameObject _from;
    private GameObject _to;

    /// <summary>
    /// Longer than the 0.5-second tween, so the move ends before the target appears. It counts down
    /// in unscaled time, so it still expires when Time.timeScale is 0.
    /// </summary>
    private float _lifeTime = 0.7f;

    public void InitWithGameObject(GameObject from, GameObject to)
    {
        _from = from;
        _to = to;
        Init();
    }
	private void Init () {
	    _tweenPosition = GetComponent<TweenPosition>();
        if (!_tweenPosition)
        {
            _tweenPosition = gameObject.AddComponent<TweenPosition>();
        }
        _tweenPosition.delay = 0;
        _tweenPosition.from = _from.transform.position;
        _tweenPosition.to = _to.transform.position;
        _tweenPosition.duration = 0.5f;
        _tweenPosition.PlayForward();
        StartCoroutine(DestoryParticleShowGO());
	}

    IEnumerator DestoryParticleShowGO() {
        while (_lifeTime > 0)
        {
            _lifeTime -= Time.unscaledDeltaTime;
            yield return null;
        }
        _to.SetActive(true);
        Destroy(this.gameObject);
    }
}
