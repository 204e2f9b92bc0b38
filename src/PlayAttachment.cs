/*
 * Sets the answer background's rect offsets in the view load, enter-end and exit-begin handlers.
 */
using UnityEngine;
using UnityEngine.UI;

using SYVORIX.UIFrame;

public class PlayAttachment : MonoBehaviour, IAY_ViewAttachment
{
    [SerializeField]
    RectTransform m_AnswerBg;

    void Start() {

    }

    void OnViewLoad(object args)
    {
        // Stretches the rect 100 units past its anchors on each side and 300 below.
        m_AnswerBg.offsetMin = new Vector2(-100, -300);
        m_AnswerBg.offsetMax = new Vector2(100, 0);
    }
    void OnViewEnterEnd()
    {
        m_AnswerBg.offsetMin = new Vector2(-100, -300);
        m_AnswerBg.offsetMax = new Vector2(100, 0);
    }
    void OnViewExitBegin()
    {
        // Drops the side stretch and keeps the 300-unit bottom extension.
        m_AnswerBg.offsetMin = new Vector2(0, -300);
        m_AnswerBg.offsetMax = Vector2.zero;
    }
}
