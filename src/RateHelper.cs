using System;
using UnityEngine;
using RalbeVex.Public;

/// <summary>
/// Rating the app and the questionnaire: the store page, the support mail, analytics, the
/// questionnaire reward, and when PlayScreen offers either.
/// </summary>
public static class RateHelper
{
	public static void HandleRateBtnClicked(string source)
	{
		AY_GTA.TrackEvent("rate_click", source);
		Application.OpenURL(AY_Data.GetString("appcfg", "store_url", string.Empty));
		AY_Data.SetBool(Player.APP, "rated", true, true);
	}

	public static void HandleEmailBtnClickedWithRate()
	{
		AY_GTA.TrackEvent("rate_email", string.Empty);
		AY_RalbeVex.SendSupportMail();
	}

	public static void HandleQuestionnaireBegin()
	{
		AY_GTA.TrackEvent("qu_begin", string.Empty);
	}

	public static void TrackQuestionCmpl(int questionIdx, int selectedIdx)
	{
		AY_GTA.TrackEvent("qu_question" + questionIdx, selectedIdx.ToString());
	}

	public static void TrackQuestionnaireCmpl(string eventType, int cmpl, int cmplAll)
	{
		AY_GTA.TrackEvent("qu_cmpl_" + eventType, cmpl + "|" + cmplAll);
	}

	/// <summary>The questionnaire's reward, given once.</summary>
	public static void HandleQuestionnaireCmpl()
	{
		if (AY_Data.GetBool(Player.APP, "qu_done", false))
		{
			return;
		}
		AY_Data.SetBool(Player.APP, "qu_done", true, true);
		int reward = AY_Data.GetInt("appparams", ParamsUtils.QU_REWARD, ParamsUtils.GetDefault<int>(ParamsUtils.QU_REWARD));
		BuyHelper.IncreaseHint(reward, IncOp.Questionnaire, reward + "_0", 1f);
	}

	/// <summary>After a practice pack listed in req_rate_packs, until the player rated.</summary>
	public static bool IsRateDue(int pack)
	{
		if (AY_Data.GetBool(Player.APP, "rated", false))
		{
			return false;
		}
		string packs = AY_Data.GetString("appparams", ParamsUtils.REQ_RATE_PACKS, ParamsUtils.GetDefault<string>(ParamsUtils.REQ_RATE_PACKS));
		return Array.IndexOf(packs.Split(','), pack.ToString()) >= 0;
	}

	/// <summary>While qu_enable is on, until the questionnaire is done.</summary>
	public static bool IsQuestionnaireDue()
	{
		return AY_Data.GetInt("appparams", ParamsUtils.QU_ENABLE, ParamsUtils.GetDefault<int>(ParamsUtils.QU_ENABLE)) != 0
			&& !AY_Data.GetBool(Player.APP, "qu_done", false);
	}
}
