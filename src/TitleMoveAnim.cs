/*
 * Moves a title by its own height with an overshooting ease over 0.3 seconds. "up" tweens it one
 * height above where it is. "down" places it one height above, then tweens it back to where it
 * was.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class TitleMoveAnim : MonoBehaviour, IAY_AnimClip
{
    public void Play(string animName)
    {
        // Any animation name other than "up" or "down" does nothing.
        float height = (transform as RectTransform).sizeDelta.y;
        if (animName == "up")
        {
            Vector3 origPos = transform.localPosition;
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", 0.3f, "position", new Vector3(origPos.x, origPos.y + height, origPos.z), "islocal", true, "easetype",
                AY_Tween.EaseType.easeOutBack));

        }
        else if(animName == "down")
        {
            Vector3 origPos = transform.localPosition;
            transform.localPosition = new Vector3(origPos.x, origPos.y + height, origPos.z);
            AY_Tween.MoveTo(gameObject, AY_Tween.Hash("time", 0.3f, "position", origPos, "islocal", true, "easetype",
                AY_Tween.EaseType.easeOutBack));
        }
    }
}
