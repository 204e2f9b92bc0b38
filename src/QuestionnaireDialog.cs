/// <summary>
/// Runs a survey with three pages: a start page, a question page that shows one question item at a
/// time, and a rate page. OnLoad fills the localized titles and reward texts. The start button then
/// shows question 0. Each toggle choice logs the answer and starts a coroutine that, after 0.3
/// seconds, either commits the next item or switches to the rate page. cmplCount counts answered
/// questions. Both the rate button and the normal close report that count, together with whether
/// every question was answered.
/// </summary>
public class QuestionnaireDialog : SYVORIX.UIFrame.AY_DialogView
{
    [UnityEngine.SerializeField]
    private bool m_PreloadStreamAsset;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_StartTitleText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_QuestionTitleText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RateTitleText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_StartHintText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RateInfoText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_RateHintText;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_StartObject;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_QuestionObject;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_RateObject;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] m_QuestionItems = new UnityEngine.GameObject[0];
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_Bar;
    /// <summary>
    /// Index 0 is the start title, index i+1 is the title of question i, and the last entry is the
    /// rate page title.
    /// </summary>
    private SimpleJSON.JSONArray titles;
    /// <summary>
    /// Group of the question on screen; its listener is added in CommitQuestion and removed on the
    /// first choice.
    /// </summary>
    private AY_ToggleGroup currToggleGroup;
    /// <summary>
    /// Stays at -1 until the start button sets it to 0.
    /// </summary>
    private int currQuestionIdx = -1;
    /// <summary>
    /// Number of questions answered, incremented once per NextQuestion run.
    /// </summary>
    private int cmplCount;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        SYVORIX.UIFrame.AY_ViewUtil.TransformFullParent(base.rectTransform);
        if (this.m_PreloadStreamAsset)
        {
            StreamTextureLoader[] loaderList = base.GetComponentsInChildren<StreamTextureLoader>(true);
            foreach(StreamTextureLoader loader in loaderList)
                loader.Load();
        }
        // Titles come from the JSON node for the current language and this view's name, under the
        // "QuTitles" key.
        this.titles = RalbeVex.Public.AY_Data.GetJsonNode(RalbeVex.Public.AY_Localization.Language, base.viewName)["QuTitles"].AsArray;
        this.m_StartObject.SetActive(true);
        this.m_QuestionObject.SetActive(false);
        this.m_RateObject.SetActive(false);
        for(int i = 0; i < this.m_QuestionItems.Length; i++)
        {
            this.m_QuestionItems[i].SetActive(false);
        }
        this.m_QuestionItems[0].SetActive(true);
        this.m_StartTitleText.text = this.titles[0];
        int reward = RalbeVex.Public.AY_Data.GetInt("appparams", "qu_reward", ParamsUtils.GetDefault<int>("qu_reward"));
        // Above 1 selects the plural texts, otherwise the singular ones. m_RateInfoText is
        // optional and skipped when unassigned; the other two texts must be set.
        if (reward > 1)
        {
            this.m_StartHintText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuStartHint_Plural", null), reward);
            if (this.m_RateInfoText != null)
            {
                this.m_RateInfoText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuRateInfo_Plural", null), reward);
            }
            this.m_RateHintText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuRateHint_Plural", null), reward);
        }
        else
        {
            this.m_StartHintText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuStartHint_Single", null), reward);
            if (this.m_RateInfoText != null)
            {
                this.m_RateInfoText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuRateInfo_Single", null), reward);
            }
            this.m_RateHintText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "QuRateHint_Single", null), reward);
        }
        RateHelper.HandleQuestionnaireBegin();
    }

    private void CommitQuestion()
    {
        // The title is offset by one because titles[0] belongs to the start page, so question 0
        // shows titles[1].
        this.m_QuestionItems[this.currQuestionIdx].SetActive(true);
        this.currToggleGroup = this.m_QuestionItems[this.currQuestionIdx].GetComponentInChildren<AY_ToggleGroup>();
        this.currToggleGroup.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<int>(this.OnQuestionSelectChanged));
        this.m_QuestionTitleText.text = this.titles[(this.currQuestionIdx + 1)];
        this.m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = this.currQuestionIdx;
    }

    private System.Collections.IEnumerator NextQuestion()
    {
        // The wait matches the 0.3 second SetDisable in OnQuestionSelectChanged, so the chosen
        // toggle stays visible before the page changes.
        yield return new UnityEngine.WaitForSeconds(0.3f);
        this.m_QuestionItems[this.currQuestionIdx].SetActive(false);
        // For the last index, for example index 4 of 5 items, the rate page replaces the
        // questions; otherwise the next item is committed.
        if (this.currQuestionIdx >= (this.m_QuestionItems.Length - 1))
        {
            this.m_QuestionObject.SetActive(false);
            this.m_RateObject.SetActive(true);
            this.m_RateTitleText.text = this.titles[this.titles.Count - 1];
        }
        else
        {
            this.currQuestionIdx++;
            this.CommitQuestion();
        }
        // Runs after either branch, so answering all n questions leaves cmplCount at n.
        this.cmplCount++;
    }

    private void OnQuestionSelectChanged(int idx)
    {
        // The listener is removed at once, so a further change on the same group during the delay
        // is not handled twice.
        this.currToggleGroup.onValueChanged.RemoveListener(new UnityEngine.Events.UnityAction<int>(this.OnQuestionSelectChanged));
        RalbeVex.Public.AY_AudioMgr.PlaySound("OnButtonClick");
        this.SetDisable(0.3f);
        RateHelper.TrackQuestionCmpl(this.currQuestionIdx, idx);
        base.StartCoroutine(this.NextQuestion());
        // StartCoroutine runs only up to the first wait, so currQuestionIdx still holds the
        // question just answered. On the last question, completion is reported and the bar is
        // moved one step past the final index.
        if (this.currQuestionIdx >= (this.m_QuestionItems.Length - 1))
        {
            RateHelper.HandleQuestionnaireCmpl();
            this.m_Bar.GetComponent<AY_ToggleGroup>().SelectedIndex = this.m_QuestionItems.Length;
        }
    }

    private void OnBtnStartClick()
    {
        this.m_StartObject.SetActive(false);
        this.m_QuestionObject.SetActive(true);
        this.currQuestionIdx = 0;
        this.CommitQuestion();
    }

    private void OnBtnRateClick()
    {
        int cmplAll;
        base.viewManager.CloseCurrDialogByDef();
        RateHelper.HandleRateBtnClicked("btn_QuCmplRate");
        // cmplAll is 1 only when every question was answered; for example, 3 of 5 gives 0.
        if (this.cmplCount < this.m_QuestionItems.Length)
        {
            cmplAll = 0;
        }
        else
        {
            cmplAll = 1;
        }
        RateHelper.TrackQuestionnaireCmpl("btn_rate", this.cmplCount, cmplAll);
    }

    protected override void NormalClose()
    {
        int cmplAll;
        // Reports the same count under "btn_x" after the base close.
        base.NormalClose();
        if (this.cmplCount < this.m_QuestionItems.Length)
        {
            cmplAll = 0;
        }
        else
        {
            cmplAll = 1;
        }
        RateHelper.TrackQuestionnaireCmpl("btn_x", this.cmplCount, cmplAll);
    }
}
