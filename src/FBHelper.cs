/*
* 用于处理Facebook常用事件的辅助类
*/
using UnityEngine.Events;
using System;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class FBHelper
{
    /// <summary>
    /// Fired by FBConnector.ConnectFB only after Facebook reports success and the loading hud was
    /// not cancelled, and before the caller's callback runs.
    /// </summary>
    public static UnityEvent onFBConnect = new UnityEvent();

    /// <summary>
    /// Fired by FBConnector.DisConnectFB right after AY_Facebook.DisConnect is called, whatever
    /// that call does.
    /// </summary>
    public static UnityEvent onFBDisconnect = new UnityEvent();

    /// <summary>
    /// A deferred request saved while the user is offline or not logged in; after a successful
    /// connect, ConnectFBAndDoStackedOperation reads its kind to decide which screen or dialog to
    /// open.
    /// </summary>
    public class Operation
    {
        public OperationKind kind;

        public object data;

        public Operation(OperationKind kind, object data = null)
        {
            this.kind = kind;
            this.data = data;
        }
    }

    /// <summary>
    /// Holds one pending request at a time, so a newer ShowLeaderBoard or ShowInviteDlg replaces an
    /// older one. It is cleared only after a successful connect, which lets TryAgain replay it
    /// after a failure.
    /// </summary>
    public static Operation stackedOperation;

    public static void DisConnectFB()
    {
        FBConnector.DisConnectFB();
    }

    public static void ConnectFBAndDoStackedOperation()
    {
        FBConnector.ConnectFB((bool success) =>
        {
            if (success)
            {
                // Refreshes the remote record before running the pending request, the same step
                // ShowLeaderBoard takes when already connected.
                GameApp.player.GetRemoteRecord(null);

                if (stackedOperation != null)
                {
                    if (stackedOperation.kind == OperationKind.Invite)
                    {
                        AY_ViewManager.main.PopupDialogByDef("InviteDialog", null);
                    }
                    else if (stackedOperation.kind == OperationKind.LeaderBoard)
                    {
                        GotoLeaderBoardScreen();
                    }
                    // Cleared so a later connect, such as one from TryAgain, does not repeat the
                    // action.
                    stackedOperation = null;
                }
            }
            else
            {
                // ConnectFB passes false only when the network is unreachable, so that is the case
                // that shows this dialog. The pending request stays stored.
                AY_ViewManager.main.PopupDialogByDef("FBFailedDialog", null);
            }
        });
    }

    public static void TryAgain()
    {
        ConnectFBAndDoStackedOperation();
    }

    static void GotoLeaderBoardScreen()
    {
        AY_ViewManager.main.GotoScreen("LeaderBoardScreen", AY_ViewManager.main.GetEffectParam("LeaderBoardScreen", "PackScreen"), null);
    }

    public static void ShowLeaderBoard()
    {
        // Needs both a Facebook session and some network; either one missing routes to the connect
        // prompt.
        if (FBConnector.CheckConnectedAndReach())
        {
            GameApp.player.GetRemoteRecord(null);
            GotoLeaderBoardScreen();
        }
        else
        {
            // Saved so the leaderboard opens by itself once the connect started from FBDialog
            // succeeds.
            stackedOperation = new Operation(OperationKind.LeaderBoard);
            AY_ViewManager.main.PopupDialogByDef("FBDialog", null);
        }
    }

    public static void ShowInviteDlg()
    {
        if (FBConnector.CheckConnectedAndReach())
        {
            AY_ViewManager.main.PopupDialogByDef("InviteDialog", null);
        }
        else
        {
            stackedOperation = new Operation(OperationKind.Invite);
            AY_ViewManager.main.PopupDialogByDef("FBDialog", null);
        }
    }

    public enum OperationKind
    {
        Invite,
        LeaderBoard
    }

    public class FBConnector
    {
        private static bool ifNetReachable
        {
            get
            {
                // Any reachability other than NotReachable counts, whether carrier data or local
                // network.
                return (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable);
            }
        }

        public static bool CheckConnected()
        {
            return AY_Facebook.IsConnectedAndUpdate();
        }

        /// <summary>
        /// IsConnected && ifNetReachable
        /// </summary>
        public static bool CheckConnectedAndReach()
        {
            return AY_Facebook.IsConnectedAndUpdate() && ifNetReachable;
        }

        public static void DisConnectFB()
        {
            AY_Facebook.DisConnect(null);
            // Listeners are told straight away, without waiting for any result from the disconnect
            // call.
            onFBDisconnect.Invoke();
        }

        public static void ConnectFB(Action<bool> callback = null)
        {
            // The hud and the disabled view must be undone on every path, which is why both
            // branches below call SetLoadingHud(false) and SetEnable.
            AY_ViewManager.SetLoadingHud(true);
            AY_ViewManager.main.SetDisable();

            if (!ifNetReachable)
            {
                AY_ViewManager.SetLoadingHud(false);
                AY_ViewManager.main.SetEnable();
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            AY_Facebook.Connect((bool success) =>
            {
                AY_ViewManager.SetLoadingHud(false);
                AY_ViewManager.main.SetEnable();

                // Read after the hud is hidden, so a cancel made while the connect was running can
                // still be detected.
                LoadingHud hud = AY_ViewManager.loadingInstance as LoadingHud;

                // On failure or cancel, neither the event nor the callback runs, so the callers
                // get no notice.
                if (success && !hud.IsCancelled())
                {
                    onFBConnect.Invoke();
                    if (callback != null)
                    {
                        callback(success);
                    }
                }
            });
        }
    }
}
