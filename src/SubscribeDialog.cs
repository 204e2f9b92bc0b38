/*
 * Dialog offering the selected pack as a free trial or an in-app purchase. OnLoad fills the texts,
 * including the localized price, and subscribes to purchase results and time ticks; OnUnload
 * removes both. Each tick reruns UpdateTrialDisplay, which keeps the previous and current trial
 * status in fields and rearranges buttons only when the status changes. The trial button records
 * the start time and shows UnlockPackDialog. The unlock button starts a purchase through
 * BuyHelper, whose result arrives in OnBuyResult. closeDetail is 0 for back, 1 for trial and 2 for
 * a successful purchase.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
public class SubscribeDialog:AY_DialogView
{
	[SerializeField]private Text m_SubscribeInfo;
	[SerializeField]private Text m_BtnUnlockInfo;
	[SerializeField]private Button m_BtnClose;
	[SerializeField]private GameObject m_AdsInfoGo;
	[SerializeField]private Image m_ContentImg;
	[SerializeField]private Sprite[] m_ContentSprites;
	[SerializeField]private GameObject endTrialTxtGo;
	[SerializeField]private Text endTrialTxtInfo;
	[SerializeField]private GameObject btnTrialGo;
	[SerializeField]private Text m_btnTrialFreeTimeText;
	[SerializeField]private Text m_trialFreeTimeInfoText;
	private Player player{ get { return GameApp.player; } }
	private LevelMgr levelMgr{ get { return GameApp.levelMgr; } }
	private PackInfo pack;
	private int freeDays;
	private bool packTried;
	private PackTrialStatus oldTrialStatus, trialStatus;
	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		pack = levelMgr.GetPack(player.selectedPack);
		if (m_ContentImg) {
			// Content sprites are ordered by pack id starting at 1, so pack 3 uses index 2.
			m_ContentImg.sprite = m_ContentSprites [pack.id - 1];
		}
		DealAdsInfo ();
		if(m_SubscribeInfo && m_BtnUnlockInfo)
		{
			string subscribeInfoFormat=AY_Localization.GetViewText(viewName,"SubscribeInfo");
			m_SubscribeInfo.text=string.Format(subscribeInfoFormat,pack.caption);
			string unlockInfoFormat=AY_Localization.GetViewText(viewName,"UnlockInfo");
			// The store product id is pack_ followed by the pack id, the same form BuyPack sends.
			string localized_price = AY_IAPMgr.GetIapData("pack_"+pack.id,"localized_price");
			m_BtnUnlockInfo.text=string.Format(unlockInfoFormat,pack.caption,localized_price);
		}
		UpdateTrialDisplay ();
		AY_GTA.TrackeventShopView (null);
		BuyHelper.onBuyResult.AddListener (OnBuyResult);
		TimeManager.instance.onTimeChange.AddListener (OnTimeChange);
	}
	public override void OnUnload ()
	{
		base.OnUnload ();
		BuyHelper.onBuyResult.RemoveListener (OnBuyResult);
		TimeManager.instance.onTimeChange.RemoveListener (OnTimeChange);
	}
	private void DealAdsInfo()
	{
		if(m_AdsInfoGo)
		{
			m_AdsInfoGo.SetActive(!AY_AdsUtils.IsRemoveAds());
		}
	}
	void UpdateTrialDisplay()
	{
		int packLastTime;
		bool purchased;
		player.GetPackUnlocked (pack.id, out purchased, out packLastTime);
		// A last time of -1 means the trial was never started.
		packTried = packLastTime != -1;
		freeDays = pack.freeTrialDays;
		if (!packTried) {
			endTrialTxtGo.SetActive (false);
			btnTrialGo.SetActive (true);
			m_trialFreeTimeInfoText.gameObject.SetActive (false);
			m_btnTrialFreeTimeText.text = string.Format (AY_Localization.GetViewText(viewName,"FreeBtnText") ,freeDays);
		} else {
			oldTrialStatus = trialStatus;
			trialStatus = player.GetPackTrialStatus (freeDays, DateTime.UtcNow, packLastTime);
			int left = player.GetPackFreeDaysLeft (freeDays, DateTime.UtcNow, packLastTime);
			// More than one day left uses the plural text; one, zero or a negative count uses the
			// singular.
			if (left > 1) {
				m_trialFreeTimeInfoText.text = string.Format (AY_Localization.GetViewText(viewName,"FreeTimeInfoText_Plural"), left);
			}
			else {
				m_trialFreeTimeInfoText.text = string.Format (AY_Localization.GetViewText(viewName,"FreeTimeInfoText_Single"), left);
			}
			// Layout changes only on a status transition, so ordinary ticks just refresh the
			// days-left text.
			if (trialStatus != oldTrialStatus) {
				if (trialStatus == PackTrialStatus.TimeInTrial) {
					endTrialTxtGo.SetActive (false);
					btnTrialGo.SetActive (true);
					m_btnTrialFreeTimeText.gameObject.SetActive (true);
					m_btnTrialFreeTimeText.text = AY_Localization.GetViewText (viewName, "FreeBtnText2");
				} else if (trialStatus == PackTrialStatus.TimeError) {
					endTrialTxtGo.SetActive (true);
					btnTrialGo.SetActive (false);
					endTrialTxtInfo.text = AY_Localization.GetViewText (viewName, "TrialErrorTxt");
				}
				else if (trialStatus == PackTrialStatus.TimeOutOfTrial) {
					endTrialTxtGo.SetActive (true);
					btnTrialGo.SetActive (false);
					endTrialTxtInfo.text = AY_Localization.GetViewText (viewName,"SubsEndTxt");
				}
			}
		}
	}
	void OnTimeChange(DateTime t)
	{
		UpdateTrialDisplay ();
	}
	void OnBtnFreeTrialClick()
	{
		closeDetail = 1;
		SetDisable ();
		if (!packTried) {
			AY_GTA.TrackeventShopClick ("btn_FreeTrial_" + pack.caption);
			// The trial start is stored as the current UTC time in seconds.
			player.SetPackTrialBegin (pack.id, AY_Utils.GetUtcDtSec());

			Hashtable args = new Hashtable ();
			args ["unlockType"] = "freeTrial";
			args ["packName"] = pack.caption;
			args ["freeDays"] = freeDays;

			viewManager.PopupDialogByDef ("UnlockPackDialog", args);
			// This dialog stays disabled until the unlock dialog closes, then re-enables and
			// closes itself.
			viewManager.GetDialog ("UnlockPackDialog").onClose.AddListener ((int detail) => {
				SetEnable();
				NormalClose ();
			});
		} else {
			NormalClose ();
		}
	}
	void OnBtnUnlockClick()
	{
		AY_GTA.TrackeventShopClick ("btn_BuyPack_" + pack.caption);
		BuyPack(pack.id);
	}

	void OnBuyResult(int feedback, int count)
	{
		// Input and the loading HUD are restored for every result, undoing what BuyPack set.
		viewManager.SetEnable ();
		AY_ViewManager.SetLoadingHud (false);
		if (feedback == 0)
		{//ok
			player.SetPackUnlocked(pack.id,true);//iTunes解锁1曲包，只给玩家解锁本包
			closeDetail = 2;//success

			DealAdsInfo();//购买或者订阅后需要去广告
			Hashtable args = new Hashtable ();
			args ["unlockType"] = "unlock";
			args ["packName"] = pack.caption;
			viewManager.PopupDialogByDef ("UnlockPackDialog", args);
			viewManager.GetDialog ("UnlockPackDialog").onClose.AddListener ((int detail) => {
				NormalClose ();
			});
		}
		else if (feedback == 1){//failed
			// Failure shows ShopFailedDialog with the count; cancel (2) does nothing more.
			viewManager.PopupDialogByDef("ShopFailedDialog", count);
			
		}
		else if (feedback == 2)
		{
			//canceled
		}
	}
	void BuyPack(int packId)
	{
		string goodsId="pack_"+pack.id;
		
		viewManager.SetDisable();
		AY_ViewManager.SetLoadingHud (true);
		WaitForFramesDo (1, () => {
			int packPlayCount = player.GetMeData<int>("achv_recorder","pack_play_count"+packId);
			int packSolvedCount = player.GetMeData<int>("achv_recorder","pack_solved_count"+packId);
			// The extra data joins this pack's play and solved counts with a bar; for example, 12
			// and 7 give 12|7.
			BuyHelper.BuyPack(goodsId,packPlayCount+"|"+packSolvedCount);
		});//一帧之后再调用弹窗，否则闭窗之前打开弹窗会出异常	
	}
	void OnBtnBackClick()
	{
		closeDetail = 0;
		NormalClose ();
	}
	
	protected override void OnAndroidBackClick ()
	{
		OnBtnBackClick ();
	}
}
