/*
 * Guards Play and Stop calls to the sibling ParticleSystem. Awake caches the system and disables
 * this component if it is missing. Both methods then do nothing while the component is disabled or
 * has no system.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemsWrapper : TPBehavior
{
    private ParticleSystem _particleSystem = null;


    public ParticleSystemsWrapperDebug DbgDataParticleSystemsWrapper = null;
    [Serializable]
    public class ParticleSystemsWrapperDebug { }

    protected override void Awake()
    {
        base.Awake();

        _particleSystem = GetComponent<ParticleSystem>();
        if(_particleSystem == null)
        {
            TPDebug.LogError("Can't work without a particle system! Disabling self...", this);
            enabled = false;
            return;
        }
    }

    public void Play()
    {
        // Disabling the component in any other way also turns these calls into no-ops.
        if (enabled == false
            || _particleSystem == null)
            return;
        _particleSystem.Play();
    }

    public void Stop()
    {
        if (enabled == false
           || _particleSystem == null)
            return;
        _particleSystem.Stop();
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
