/*
 * Starts and stops every FlashAnim under this object. Play uses its own RectTransform size as the
 * outer area. Unless covering is allowed, it uses the child icon's size as the inner area to
 * avoid. It passes both areas and the size limits to each star.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class FlashAnimGroup : MonoBehaviour, IAY_AnimClip
{
    [Range(0.1f, 2f)]
    public float m_MinSize = 0.5f;

    [Range(0.1f, 2f)]
    public float m_MaxSize = 1.1f;

    private Vector2 maxAreaSize;
    private Vector2 minAreaSize;

    [SerializeField]
    private RectTransform childIcon;

    [SerializeField]
    private bool canCoverIcon;

    private FlashAnim[] childStars;

    public void Play(string animName)
    {
        maxAreaSize = (transform as RectTransform).sizeDelta;

        if (canCoverIcon)
        {
            // With canCoverIcon set, the inner area is zero, so stars may land anywhere, including
            // over the icon.
            minAreaSize = Vector2.zero;
        }
        else
        {
            minAreaSize = childIcon.sizeDelta;
        }

        // Children are looked up again on each call, so later changes to the children are
        // included; animName is ignored.
        childStars = this.GetComponentsInChildren<FlashAnim>();
        foreach (var val in childStars)
        {
            val.StartAnim(maxAreaSize, minAreaSize, m_MaxSize, m_MinSize);
        }
    }

    public void Stop(string animName)
    {
        childStars = this.GetComponentsInChildren<FlashAnim>();
        foreach (var val in childStars)
        {
            val.StopAnim();
        }
    }

    
}
