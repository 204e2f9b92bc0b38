/*
 * Settings dialog that shows the version string and a sound toggle bound to the audio manager's
 * mute flag. Its logout button follows Facebook connect and disconnect events, and other buttons
 * open dialogs, screens or support services. A hidden cheat button appears after enough quick taps
 * on the cheat area. The unlock flag is static, so the cheat button stays shown on every later
 * opening. The FBHelper listeners are added on load and removed on unload.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class SettingDialog : AY_DialogView
{
    /// <summary>
    /// Static, so the unlock outlasts this dialog instance.
    /// </summary>
    private static bool ifCheat = false;

    public GameObject CheatBtn;
    public GameObject LogoutBtn;

    public AY_Toggle SoundToggle;
    public Text SoundText;
    public Text VerText;

    /// <summary>
    /// Taps in the current run; the Time.time of that run's first tap is kept in timer.
    /// </summary>
    private int cheatCount = 0;

    private float timer;
    public int ShowCheatClickCount = 30;

    public override void OnLoad(object args)
    {
        SetCheatMode();
        VerText.text = string.Format( AY_Localization.GetText( "SettingVer", null ), AY_Data.GetString( "appcfg", "ver_string", string.Empty ) );
        // The toggle is on when sound is on, the inverse of soundMute.
        SoundToggle.isOn = !AY_AudioMgr.soundMute;
        UpdateSoundText();
        SoundToggle.onClick.AddListener( OnSoundToggleClick );
        SetLogoutByConnected();
        FBHelper.onFBConnect.AddListener( OnFBConnect );
        FBHelper.onFBDisconnect.AddListener( OnFBDisconnect );
    }

    public override void OnUnload()
    {
        FBHelper.onFBConnect.RemoveListener( OnFBConnect );
        FBHelper.onFBDisconnect.RemoveListener( OnFBDisconnect );

        base.OnUnload();
    }

    /// <summary>
    /// LogoutBtn is optional, so these handlers only act when it is assigned.
    /// </summary>
    private void OnFBConnect()
    {
        if( LogoutBtn != null ) LogoutBtn.SetActive(true);
    }

    private void OnFBDisconnect()
    {
        if( LogoutBtn != null ) LogoutBtn.SetActive(false);
    }

    private void SetLogoutByConnected()
    {
        // Sets the initial state from the current connection; the events keep it in sync
        // afterwards.
        if( FBHelper.FBConnector.CheckConnectedAndReach() == true )
        {
            OnFBConnect();
        }
        else
        {
            OnFBDisconnect();
        }
    }

    private void UpdateSoundText()
    {
        if( SoundText != null )
        {
            if( AY_AudioMgr.soundMute ) SoundText.text = AY_Localization.GetText( "SettingSoundOff", "SOUND OFF" );
            else SoundText.text = AY_Localization.GetText( "SettingSoundOn", "SOUND ON" );
        }
    }

    private void OnSoundToggleClick( string name )
    {
        AY_AudioMgr.soundMute = !SoundToggle.isOn;
        UpdateSoundText();

        // The click sound plays only after unmuting, so switching sound off is silent.
        if( AY_AudioMgr.soundMute == false ) AY_AudioMgr.PlaySound( "OnButtonClick" );
    }

    private void OnBtnOutSettingClick()
    {
        viewManager.GotoScreen( "PackScreen", GetEffectParam( "PackScreen", viewName, SCREEN_FORWARD ), null );
    }

    private void OnBtnCheatClick()
    {
        DealCheat();
    }

    private void OnBtnHTPSettingClick()
    {
        AY_GTA.TrackeventTutorialView( "howtoplay", "btn_HTPSetting" );
        viewManager.PopupDialogByDef( "HowToPlayDialog", null );
    }

    private static void OnBtnInviteClick()
    {
        FBHelper.ShowInviteDlg();
    }

    private static void OnBtnToAppConfigClick()
    {
        RateHelper.HandleRateBtnClicked("btn_ToAppConfig");
    }

    private void OnBtnSupportClick()
    {
        AY_WebView.ShowSupport();
    }

    private void OnBtnRedeemClick()
    {
        viewManager.PopupDialog("RedeemDialog", AY_EffectType.None, null);
    }

    private void OnBtnSendEmailConfigClick()
    {
        AY_RalbeVex.SendSupportMail();
    }

    private void OnBtnLogoutClick()
    {
        viewManager.PopupDialogByDef( "LogoutDialog", null );
    }

    private void OnBtnCheatDialogClick()
    {
        viewManager.PopupDialogByDef( "CheatDialog", null );
    }

    private void DealCheat()
    {
        // The first tap starts a run at 1 and records the time. Each later tap no more than 15
        // seconds after that first tap adds one. A later tap, or an earlier clock, resets the
        // count to 0, and the next tap starts a new run. With the default of 30, all 30 taps must
        // fall within 15 seconds of the first.
        if( ifCheat == false )
        {
            if( cheatCount == 0 )
            {
                cheatCount++;
                timer = Time.time;
            }
            else if( Time.time - timer <= 15f && Time.time - timer >= 0 )
            {
                cheatCount++;
            }
            else
            {
                cheatCount = 0;
            }
            // Checked after every tap; reaching the count sets the static flag and shows the
            // button at once.
            if( cheatCount >= ShowCheatClickCount )
            {
                ifCheat = true;
                SetCheatMode();
            }
        }
    }

    private void SetCheatMode()
    {
        if( ifCheat == true )
        {
            OpenCheatMode();
        }
        else
        {
            CloseCheatMode();
        }
    }

    private void CloseCheatMode()
    {
        CheatBtn.SetActive(false);
    }

    private void OpenCheatMode()
    {
        CheatBtn.SetActive(true);
    }
}
