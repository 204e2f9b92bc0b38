/*
 * Dialog that receives a WinInfo when it loads. At init it fills its parent and splits a localized
 * string into titles. Each load stores the WinInfo and shows a random title in the grade text.
 * When the dialog starts entering, it plays the configured sound.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class FinishDailyDialog : AY_DialogView
{
    //在 Inspector 设定

    [SerializeField]
    private Text m_GradeText;
    [SerializeField]
    private Text m_BonuesText;

    private string[] Titles;

    private WinInfo winInfo;


    [SerializeField]
    private string m_EnterBeginAudio = "AfterMain";

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);

        // Titles are separated by '>' in the localized text; if there is no '>', the whole text
        // becomes the only title.
        Titles = AY_Localization.GetText("DailyFinished1").Split(new char[]{ '>'});
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // The as cast yields null when args is not a WinInfo.
        winInfo = (args as WinInfo);
        UpdateView();
    }

    public override void OnEnterBegin()
    {
        base.OnEnterBegin();

        if (!string.IsNullOrEmpty(m_EnterBeginAudio))
        {
            AY_AudioMgr.PlaySound(m_EnterBeginAudio);
        }
    }

    private void OnBtnAfterFinishDailyClick()
    {
        NormalClose();
    }

    private void UpdateView()
    {
        if (m_GradeText != null)
        {
            // The int overload of Random.Range excludes its upper bound, so three titles give
            // index 0, 1 or 2.
            m_GradeText.text = Titles[UnityEngine.Random.Range(0, Titles.Length)];
        }
    }
}
