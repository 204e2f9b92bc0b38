/*
 * Confirms viewing a solution and shows its hint cost, read from "appparams" with a ParamsUtils
 * default. OK closes with closeDetail set to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class SolutionDialog : AY_DialogView
{
    [SerializeField]
    private Text m_solutionInfo;
    /// <summary>
    /// Overwritten on every load.
    /// </summary>
    private int solCostHint = 1;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        solCostHint = AY_Data.GetInt("appparams", "sol_cost_hint", ParamsUtils.GetDefault<int>("sol_cost_hint"));
        string text = null;
        // A cost of 0 or 1 uses the singular text, and 2 or more the plural text, so a cost of 3
        // is formatted into "SolutionInfo_Plural".
        if (solCostHint <= 1)
        {
            text= string.Format(AY_Localization.GetViewText(viewName, "SolutionInfo_Single"), solCostHint);
        }
        else
        {
            text = string.Format(AY_Localization.GetViewText(viewName, "SolutionInfo_Plural"), solCostHint);
        }
        m_solutionInfo.text = text;
    }

    private void OnBtnOKClick()
    {
        closeDetail = 1;
        NormalClose();
    }
}
