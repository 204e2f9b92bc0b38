/*
 * Plays or stops by enabling or disabling the Animator; the animation name is ignored.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class GiftAnim : MonoBehaviour, IAY_AnimClip {

    [SerializeField]
    private Animator anim;
    public void Play(string animName)
    {
        anim.enabled = true;
    }

    public void Stop(string animName)
    {
        anim.enabled = false;
    }
}
