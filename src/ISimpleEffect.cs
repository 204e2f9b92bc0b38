/*
 * Abstract component base for effects that are initialized, started and stopped, as
 * EffectAttachment drives them.
 */
using UnityEngine;

public abstract class ISimpleEffect : MonoBehaviour {
    public abstract void Init();
    public abstract void StartEffect();
    public abstract void StopEffect();
}
