/*
 * Grid cell for one group on the group screen, filled in OnCommitData from the item's caption,
 * description and a Hashtable of grade, id and state flags. A bonus group shows the bonus footer
 * with either a completed mark or a watch-video button. Any other group shows the normal footer, a
 * level thumbnail fetched into CreateThumbailCallback and a progress arrow. Watching the reward
 * video marks it watched on the player and opens UnlockScreen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using SYVORIX.AY_GridView;
public class GroupItemView:AY_GridItemViewBase
{
	[SerializeField]private Image m_TopBannerImage;
	[SerializeField]private Sprite[] m_TopBannerSprites = new Sprite[5];
	[SerializeField]private Image m_ThumbNailImage;
	[SerializeField]private bool m_PlayThumbnailAnim;
	[SerializeField]private Text m_CaptionText;
	[SerializeField]private Text m_DescText;
	[SerializeField]private Image m_ArrowImg;
	[SerializeField]private Sprite[] m_ArrowSprites = new Sprite[3];
	[SerializeField]private GameObject m_BonusBottom;
	[SerializeField]private GameObject m_NormalBottom;
	[SerializeField]private Text m_BonusDescText;
	[SerializeField]private SYVORIX.AY_Button m_BtnWatchVideo;
	[SerializeField]private GameObject m_BonusCompletedGo;

	protected override  void OnCommitData(GridItem item)
	{
		base.OnCommitData(item);
		interactable=item.interactable;
		Hashtable args=item.args as Hashtable;
		int group=(int)args["grade"];
		m_CaptionText.text=item.caption;
		int packId=(int)args["id"];
		if(group==LevelMgr.BONUS_GROUP_ID)
		{
			bool completed=(bool)args["bonusCompleted"];
			bool videoWatched=(bool)args["bonusVideoWatched"];
			if(!videoWatched){
				//视频没看过,只显示Bonus
				m_CaptionText.text=item.caption.Split(' ')[0];
			}
			m_BonusBottom.SetActive(true);
			m_NormalBottom.SetActive(false);
			// Banner index 4 is reserved for the bonus group; regular groups use packId - 1 below,
			// so pack 1 takes sprite 0.
			m_TopBannerImage.sprite=m_TopBannerSprites[4];
			if(completed)//如果bonus包完成
			{
				m_BtnWatchVideo.gameObject.SetActive(false);
				m_BonusDescText.gameObject.SetActive(true);
				m_BonusCompletedGo.SetActive(true);
				m_BonusDescText.text=item.desc;
				
				
			}else
			{
				m_BonusCompletedGo.SetActive(false);
				if(videoWatched){ //如果看过视频
					m_BtnWatchVideo.gameObject.SetActive(false);
					m_BonusDescText.text=item.desc;

				}else{ 
					m_BtnWatchVideo.gameObject.SetActive(true);
					// Removing before adding leaves exactly one handler when data is committed to
					// this view more than once.
					m_BtnWatchVideo.onClick.RemoveListener(OnBtnWatchVideoClick);
					m_BtnWatchVideo.onClick.AddListener(OnBtnWatchVideoClick);
					m_BonusDescText.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			LevelInfo currentLevel=args["level"] as LevelInfo;
			m_BonusBottom.SetActive(false);
			m_NormalBottom.SetActive(true);
			if(m_ThumbNailImage)
			{
				// The thumbnail arrives later through CreateThumbailCallback, which rechecks the
				// image before using it.
				LevelThumbnailCreater.instance.FetchThumbnail(currentLevel,true,CreateThumbailCallback);
			}
			//ArrowImg
			bool complete=(bool)args["levelCompleted"];
			m_DescText.text=item.desc;
			// Arrow sprite 2 marks a completed level and sprite 1 an open one. The arrow is hidden
			// on non-interactable items.
			if(complete)
			{
				m_ArrowImg.sprite=m_ArrowSprites[2];
			}else
			{
				m_ArrowImg.sprite=m_ArrowSprites[1];
			}
			m_ArrowImg.SetNativeSize();
			m_ArrowImg.gameObject.SetActive(item.interactable);
			m_TopBannerImage.sprite=m_TopBannerSprites[packId-1];
		}
	}
	void CreateThumbailCallback(Sprite sprite)
	{
		if(m_ThumbNailImage!=null)
		{
			m_ThumbNailImage.sprite=sprite;
			m_ThumbNailImage.color=new Color(1,1,1,1);
			// When enabled, the thumbnail pops from 30% to full size over 0.3 seconds with an
			// overshooting ease.
			if(m_PlayThumbnailAnim)
			{
				m_ThumbNailImage.transform.localScale=new Vector2(0.3f,0.3f);
				AY_Tween.ScaleTo(m_ThumbNailImage.gameObject,AY_Tween.Hash("time", 0.3f,"islocal",true, "x", 1f,"y",1f,"easetype",AY_Tween.EaseType.easeOutBack));
			}
			
		}
	}
	private void OnBtnWatchVideoClick(SYVORIX.AY_Button button)
	{
		AY_AudioMgr.PlaySound ("OnButtonClick");
		// With the player's test flag set, the ad is skipped and the flag cleared, taking the same
		// success path as a watched video.
		if (GameApp.player._video_test)
		{
			GameApp.player._video_test=false;
			GameApp.player.FinishVideoADWatching ();
			AY_ViewManager.main.GotoScreen("UnlockScreen",AY_ViewManager.main.GetEffectParam("UnlockScreen","GroupScreen",0));

		} 
		else 
		{
			AY_AdsUtils.ShowRewardAd((int detail) => {
				// Only a result of 0 counts as watched; any other value leaves the screen
				// unchanged.
				if (detail == 0)
				{//enough means ok
					
					GameApp.player._video_test=false;
					GameApp.player.FinishVideoADWatching ();
					AY_ViewManager.main.GotoScreen("UnlockScreen",AY_ViewManager.main.GetEffectParam("UnlockScreen","GroupScreen",0));
				}
			}) ;
		}
	}
	
}
