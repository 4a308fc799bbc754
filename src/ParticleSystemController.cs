/*
 * Treats every ParticleSystem on this object and its children as one effect. The systems are
 * gathered in Awake and started or stopped together. With isDestroyed set, the object is destroyed
 * after the longest duration among them.
 */
using UnityEngine;
using ZenleRex;
using System.Collections.Generic;

/// <summary>
/// 粒子特效控制
/// </summary>
public class ParticleSystemController : MonoBehaviour {

    private ParticleSystem[] _particleSystems;

    /// <summary>
    /// Key delegate for ListFindMax that ranks systems by their duration.
    /// </summary>
    private static ReAnoWithOne<ParticleSystem, float> rz = 
        delegate(ParticleSystem x) { return x.duration; };

    void Awake()
    {
        InitParticleSystems()
            ;
    }
    /// <summary>
    /// 开始加载
    /// </summary>
    private void InitParticleSystems()
    {
        _particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// 播放粒子特效
    /// </summary>
    public void Play(bool isDestroyed = false)
    {
        foreach (var iP in _particleSystems)
        {
            iP.Play();
        }
        if (isDestroyed)
        {
            // The destroy timer waits the longest duration among the gathered systems.
            TimerHelper.Invoke(DestroySelf, GetDuration(), true);
        }
    }


    /// <summary>
    /// 停止粒子
    /// </summary>
    public void Stop()
    {
        foreach (var iP in _particleSystems)
        {
            iP.Stop();
        }
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    private float GetDuration()
    {
        // Play(true) needs at least one particle system: with none, ListFindMax returns null and
        // reading duration throws.
        ParticleSystem psLarge = CollectionsHelper.ListFindMax(new List<ParticleSystem>(_particleSystems), rz);

        return psLarge.duration;
    }


}
