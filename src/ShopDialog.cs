/*
 * Hint shop. On load it sets the title from args, hides the ads notice when ads are removed, fills
 * price labels from IAP data, logs a view and listens for purchase results. A buy button logs the
 * click, disables the view manager, shows the loading overlay and starts the purchase one frame
 * later. OnBuyResult clears the disable and the overlay, then acts on the feedback code.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;

public class ShopDialog : SYVORIX.UIFrame.AY_DialogView
{
    [SerializeField]
    private Text m_Title;
    [SerializeField]
    private Text m_AdsInfo;

    public Text[] PriceTag;
    public Text[] PriceTitle;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

        // The inner if and its else both hang on Unity's object check, so a
        // missing title skips both branches.
        if(m_Title)
        if (string.IsNullOrEmpty(args as string))
        {
            // Reached when args is null, an empty string or not a string at all; any non-empty
            // string gives "ShopTitle2".
            m_Title.text = AY_Localization.GetViewText(viewName, "ShopTitle1");
        }
        else
        {
            m_Title.text = AY_Localization.GetViewText(viewName, "ShopTitle2");
        }
        DealAdsInfo();
        UpdatePriceTag();

        RalbeVex.Public.AY_GTA.TrackeventShopView(null);

        BuyHelper.onBuyResult.AddListener(OnBuyResult);
    }

    private void DealAdsInfo()
    {
        // m_AdsInfo is optional, but when it is hidden the title must be assigned, since it is
        // moved to the anchored origin.
        if (m_AdsInfo && AY_AdsUtils.IsRemoveAds())
        {
            m_AdsInfo.gameObject.SetActive(false);
            ((RectTransform)m_Title.transform).anchoredPosition = Vector2.zero;
        }
    }

    public override void OnUnload()
    {
        BuyHelper.onBuyResult.RemoveListener(OnBuyResult);
        
        base.OnUnload();
    }

    private void OnBtnHomeClick()
    {
        NormalClose();
    }

    private void OnBtnBuy5Click()
    {
        RalbeVex.Public.AY_GTA.TrackeventShopClick("btn_Buy5");
        BuyHint(5);
    }

    private void OnBtnBuy4Click()
    {
        RalbeVex.Public.AY_GTA.TrackeventShopClick("btn_Buy4");
        BuyHint(4);
    }

    private void OnBtnBuy3Click()
    {
        RalbeVex.Public.AY_GTA.TrackeventShopClick("btn_Buy3");
        BuyHint(3);
    }

    private void OnBtnBuy2Click()
    {
        RalbeVex.Public.AY_GTA.TrackeventShopClick("btn_Buy2");
        BuyHint(2);
    }

    private void OnBtnBuy1Click()
    {
        RalbeVex.Public.AY_GTA.TrackeventShopClick("btn_Buy1");
        BuyHint(1);
    }

    private void UpdatePriceTag()
    {
        for (int ix = 0; ix < PriceTag.Length; ix++)
        {
            // Each price label's object name is the IAP product key. PriceTitle is indexed in
            // parallel, so it must be at least as long as PriceTag.
            string priceText = AY_IAPMgr.GetIapData(PriceTag[ix].name, "localized_price");
            string priceTitle = AY_IAPMgr.GetIapData(PriceTag[ix].name, "title");

            // Missing data shows "$--" for the price and "--" for the title.
            PriceTag[ix].text = string.IsNullOrEmpty(priceText) ? "$--" : priceText;
            PriceTitle[ix].text = string.IsNullOrEmpty(priceTitle) ? "--" : priceTitle.ToUpper();
        }
    }

    private int GetShopFailedDlgCount()
    {
        SYVORIX.UIFrame.AY_View[] views = viewManager.GetCurrViews();
        int count = 0;
        for (int i = 0; i < views.Length; i++)
        {
            // Counts open views named ShopFailedDialog.
            if (views[i].viewName == "ShopFailedDialog")
            {
                count++;
            }
        }

        return count;
    }

    private void OnBuyResult(int feedback, int buyId)
    {
        viewManager.SetEnable();
        SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud(false);

        // Feedback 0 refreshes the ads notice and may close the shop, feedback 1 opens
        // ShopFailedDialog with the purchase id, and feedback 2 only clears the disable and the
        // overlay.
        if (feedback == 0)
        {
            DealAdsInfo();
            int failCount = GetShopFailedDlgCount();
            if (failCount <= 0)
            {
                // The shop stays open while any ShopFailedDialog is among the current views; it is
                // closed by its object name.
                viewManager.CloseDialog(name, AY_Tween.Hash("name", DIALOG_CLOSE));
            }
        }
        else if (feedback == 1)
        {
            viewManager.PopupDialogByDef("ShopFailedDialog", buyId);
        }
        else if (feedback == 2)
        {
            
        }
    }

    private void BuyHint(int type)
    {
        // Ids are "hint_" plus the button number, so Buy3 gives "hint_3".
        string goodsId = "hint_" + type;
        viewManager.SetDisable();
        SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud(true);
        // The purchase call starts one frame after the view manager is disabled and the overlay is
        // requested.
        GameUtils.WaitForFramesDo(1, () =>
        {
            BuyHelper.BuyHint(goodsId);
        }
        );
    }
}
