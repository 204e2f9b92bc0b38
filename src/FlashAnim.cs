/*
 * Drives one twinkling sprite with a scale tween and an alpha tween. StartAnim stores the area and
 * size limits and registers SetAnimData as the alpha tween's finish callback. Each time the fade
 * finishes, the sprite therefore gets a new random position, scale, delay and duration, and both
 * tweens restart. StopAnim only disables the two tweens.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashAnim : MonoBehaviour
{
    private float m_Time = 0f;

    private Vector3 m_Pos = Vector3.zero;
    [SerializeField]
    private Image img;

    [SerializeField]
    private TweenScale tweenScale;
    [SerializeField]
    private TweenAlpha tweenAlpha;

    private Vector2 maxAreaSize;
    private Vector2 minAreaSize;
    private float m_MaxSize = 0;
    private float m_MinSize = 0;

    public void StartAnim(Vector2 maxAreaSize, Vector2 minAreaSize, float maxSize, float minSize)
    {
        tweenScale.enabled = true;
        tweenAlpha.enabled = true;
        this.maxAreaSize = maxAreaSize;
        this.minAreaSize = minAreaSize;
        m_MaxSize = maxSize;
        m_MinSize = minSize;

        tweenAlpha.onFinished.Add(new EventDelegate(this, "SetAnimData"));

        StartAnimPlay();
    }

    public void StopAnim()
    {
        tweenScale.enabled = false;
        tweenAlpha.enabled = false;
    }

    private void StartAnimPlay()
    {
        SetAnimData();
        tweenScale.PlayForward();
        tweenAlpha.PlayForward();
    }

    private void SetAnimData()
    {
        m_Time = Random.Range(0.8f, 1.5f);

        float tmpx = 0;
        float tmpy = 0;

        // Chooses a point outside the inner area: either x lies between the inner and outer
        // half-widths with any y, or y lies between the inner and outer half-heights with any x.
        // For example, an outer area of 200x100 and an inner area of 80x40 give x in 40..100 with
        // y in 0..50, or x in 0..100 with y in 20..50.
        if (Random.Range(0, 2) == 0)
        {
            tmpx = Random.Range(minAreaSize.x / 2, maxAreaSize.x / 2);
            tmpy = Random.Range(0, maxAreaSize.y / 2);
        }
        else
        {
            tmpx = Random.Range(0, maxAreaSize.x / 2);
            tmpy = Random.Range(minAreaSize.y / 2, maxAreaSize.y / 2);
        }

        float offsetTime = Random.Range(0f, 0.2f);

        // Starts fully transparent at the new spot, matching the alpha tween's from value of 0.
        img.color = new Color(1f, 1f, 1f, 0f);
        // Each axis is mirrored by its own coin flip, which spreads the points over all four
        // quadrants around the center.
        transform.localPosition = new Vector3(Random.Range(0,2)==0?tmpx:-tmpx, Random.Range(0, 2) == 0 ? tmpy : -tmpy, 0);
        float scale = Random.Range(m_MinSize, m_MaxSize);
        transform.localScale = Vector3.one * scale;

        tweenScale.delay = offsetTime;
        tweenAlpha.delay = offsetTime;

        // Scale pulses from 0.8 to 1.2 times the random base scale, e.g. from 0.4 to 0.6 for a
        // base of 0.5.
        tweenScale.from = Vector3.one * scale * 0.8f;
        tweenScale.to = Vector3.one * scale * 1.2f;
        tweenAlpha.from = 0f;
        tweenAlpha.to = 1f;
        // Both tweens last twice the random time, 1.6 to 3 seconds, after a shared delay of 0 to
        // 0.2 seconds, so they stay in step.
        tweenScale.duration = m_Time * 2;
        tweenAlpha.duration = m_Time * 2;
        tweenScale.ResetToBeginning();
        tweenAlpha.ResetToBeginning();
        tweenScale.enabled = true;
        tweenAlpha.enabled = true;
    }
}
