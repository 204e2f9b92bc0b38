/*
 * Base component with empty virtual Play and AnimWithSize methods for subclasses to override.
 */
using UnityEngine;

public class ITitleAnim : MonoBehaviour {
    public virtual void Play(string animName)
    {

    }

    public virtual void AnimWithSize()
    {

    }
}
