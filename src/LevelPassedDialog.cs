/*
 * When the dialog's entry ends, moves the banner down by its own height over 0.3 seconds. Then,
 * 0.7 seconds after the move started, it tweens the banner back to where it began.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class LevelPassedDialog : AY_DialogView
{
    [SerializeField]
    private GameObject banner;

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        // origPos is captured before the move, so the return tween targets the starting spot.
        float height = (banner.transform as RectTransform).sizeDelta.y;
        Vector3 origPos = banner.transform.localPosition;
        AY_Tween.MoveTo(banner, AY_Tween.Hash("time", 0.3f, "position", new Vector3(origPos.x, origPos.y - height, origPos.z), "islocal", true, "easetype",
                AY_Tween.EaseType.easeOutSine));

        // The 0.7 second wait includes the 0.3 second drop, so the banner rests lowered for about
        // 0.4 seconds.
        yield return new WaitForSeconds(0.7f);
        AY_Tween.MoveTo(banner, AY_Tween.Hash("time", 0.3f, "position", origPos, "islocal", true, "easetype",
                AY_Tween.EaseType.easeOutSine));
    }
}
