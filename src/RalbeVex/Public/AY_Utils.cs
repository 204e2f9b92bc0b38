using System;
using RalbeVex.Private;
using SYVORIX.UIFrame;
using UnityEngine;

namespace RalbeVex.Public
{
    public static class AY_Utils
    {
        /// <summary>
        /// True on a device, where the Android plugins exist; false in the editors, as AY_Android
        /// decides.
        /// </summary>
        public static bool IsDevice()
        {
            return Application.platform != RuntimePlatform.OSXEditor &&
                Application.platform != RuntimePlatform.WindowsEditor;
        }

        public static void OpenAlertDialog(string title, string message, string okLabel)
        {
            if (IsDevice())
            {
                AY_Android.OpenAlertDialog(title, message, okLabel, null);
            }
            else
            {
                Debug.Log("Alert: " + title + ": " + message + " [" + okLabel + "]");
            }
        }

        public static GameObject GetCanvasRoot()
        {
            return AY_ViewManager.main.gameObject;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static int GetUtcDtSec()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
