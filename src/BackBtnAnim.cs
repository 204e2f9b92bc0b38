/*
 * Slides the object vertically on "enter" and "exit". It keeps its starting local position from
 * Start. On enter it jumps 200 units above that position and tweens down to it over 0.3 seconds;
 * on exit it tweens back up 200 units.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class BackBtnAnim : MonoBehaviour, IAY_AnimClip{
    private Vector2 initPos = Vector2.zero;

    void Start()
    {
        initPos = transform.localPosition;
    }

    public void Play(string animName)
    {
        if (animName == "enter")
        {
            transform.localPosition = new Vector2(initPos.x, initPos.y + 200);
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", 0.3f, "y", initPos.y, "islocal", true, "easetype",
                AY_Tween.EaseType.easeOutSine));
        }
        else if (animName == "exit")
        {
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", 0.3f, "y", initPos.y + 200, "islocal", true, "easetype",
                AY_Tween.EaseType.easeInSine));
        }
    }
}
