/*
 * Runs a view's entry effects through three hooks. OnViewInit resets the simple effects and hides
 * the particle systems. OnViewEnterEnd starts them all. OnViewExitBegin stops and hides them
 * again. Each particle system started on entry also stops and hides itself after one run, through
 * a coroutine.
 */
using UnityEngine;
using System.Collections;
using SYVORIX.UIFrame;

public class EffectAttachment  : MonoBehaviour, IAY_ViewAttachment
{
    [SerializeField]
    private ISimpleEffect[] m_OnEnterEffects = new ISimpleEffect[] { };
    [SerializeField]
    private ParticleSystem[] m_OnEnterParticles = new ParticleSystem[] { };

    void Start()
    {
    }

    void OnViewInit()
    {
        foreach (var o in m_OnEnterEffects)
        {
            o.Init();
        }

        foreach (var o in m_OnEnterParticles)
        {
            // Rewinds to time 0 so that the first play after init begins from the start.
            o.time = 0;
            o.Stop();
            o.gameObject.SetActive(false);
        }
    }

    private IEnumerator StopParticleOnComplete(ParticleSystem particle)
    {
        // Waits the system's duration plus 0.05 seconds before stopping and hiding it, e.g. 1.05
        // seconds for a 1 second system.
        yield return new WaitForSeconds(particle.duration + 0.05f);
        particle.Stop();
        particle.gameObject.SetActive(false);
    }

    void OnViewEnterEnd()
    {
        foreach (var o in m_OnEnterEffects)
        {
            o.StartEffect();
        }

        foreach (var o in m_OnEnterParticles)
        {
            o.gameObject.SetActive(true);
            o.time = 0;
            o.Play();
            StartCoroutine(StopParticleOnComplete(o));
        }
    }

    void OnViewExitBegin()
    {
        foreach (var o in m_OnEnterEffects)
        {
            o.StopEffect();
        }
        foreach (var o in m_OnEnterParticles)
        {
            o.Stop();
            o.gameObject.SetActive(false);
        }
    }
}
