/*
 * Grid cell for one level, taking everything from the committed GridItem and its Hashtable args.
 * It shows the level's 1-based number, caption, description, an asynchronously fetched thumbnail
 * and a progress arrow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SYVORIX.AY_GridView;
public class LevelItemView:AY_GridItemViewBase
{
	[SerializeField]private Text m_LevelNumText;
	[SerializeField]private Image m_ThumbnailImage;
	[SerializeField]private bool m_PlayThumbnailAnim;
	[SerializeField]private Text m_CaptionText;
	[SerializeField]private Text m_DescText;
	[SerializeField]private Image m_ArrowImage;
	[SerializeField]private Sprite[] m_ArrowSprites = new Sprite[3];

	void CreateThumbailCallback(Sprite sprite)
	{
		if(m_ThumbnailImage!=null)
		{
			m_ThumbnailImage.sprite=sprite;
			m_ThumbnailImage.color=new Color(1,1,1,1);
			if(m_PlayThumbnailAnim)
			{
				m_ThumbnailImage.transform.localScale=new Vector2(0.3f,0.3f);
				AY_Tween.ScaleTo(m_ThumbnailImage.gameObject,AY_Tween.Hash("time", 0.3f,"islocal",true, "x", 1f,"y",1f,"easetype",AY_Tween.EaseType.easeOutBack));
			}
		}
	}
	protected override  void OnCommitData(GridItem item)
	{
		base.OnCommitData(item);
		interactable=item.interactable;
		if(m_LevelNumText!=null)
		{
			// itemIndex is zero-based, so the first cell shows 1.
			m_LevelNumText.text=(item.itemIndex+1).ToString();
		}
		Hashtable args=item.args as Hashtable;
		LevelInfo currentLevel=args["level"] as LevelInfo;
		int progressState=(int)args["progressState"];
		if(m_ThumbnailImage!=null)
		{
			// The sprite arrives later in CreateThumbailCallback, which pops it in from 30% scale
			// over 0.3 seconds when m_PlayThumbnailAnim is set.
			LevelThumbnailCreater.instance.FetchThumbnail(currentLevel,true,CreateThumbailCallback);
		}
		m_CaptionText.text=item.caption;
		if(m_DescText!=null)
		{
			m_DescText.text=item.desc;
		}
		if(interactable)
		{
			// progressState indexes the three arrow sprites, so it must be 0, 1 or 2. Items that
			// are not interactable show no arrow.
			m_ArrowImage.sprite=m_ArrowSprites[progressState];
			m_ArrowImage.SetNativeSize();
			m_ArrowImage.gameObject.SetActive(true);
		}
		else
		{
			m_ArrowImage.gameObject.SetActive(false);
		}
	}
}
