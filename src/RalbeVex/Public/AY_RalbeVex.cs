using RalbeVex.Private;
using UnityEngine;

namespace RalbeVex.Public
{
    public static class AY_RalbeVex
    {
        // The version saved by the last run, read once per run (0 on a first install). Reading it
        // saves AY_Const.ver for the next run.
        private static int lastRunVer = -1;

        public static void Init()
        {
            AY_Data.AddResourceCategory(AY_Const.CATEG_APP_PARAMS, "Data/appparams");
            AY_Data.AddResourceCategory(AY_Const.CATEG_CFG, "Data/appcfg");
        }

        /// <summary>
        /// True for the whole run when the last run had an older version. A first install is not
        /// an update.
        /// </summary>
        public static bool IsJustUpdated()
        {
            if (lastRunVer < 0)
            {
                lastRunVer = AY_Data.GetInt(AY_Const.CATEG_APP_RECORDER, "ver", 0);
                AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "ver", AY_Const.ver, true);
            }
            return lastRunVer > 0 && lastRunVer < AY_Const.ver;
        }

        public static void SendSupportMail()
        {
            string to = AY_Data.GetString(AY_Const.CATEG_CFG, "support_email", string.Empty);
            string subject = string.Format(AY_LocalizationForAY.GetText("mail_subject"),
                AY_Data.GetString(AY_Const.CATEG_CFG, "ver_string", string.Empty));
            string body = string.Format(AY_LocalizationForAY.GetText("mail_body"), AY_Android.GetDeviceId());
            if (AY_Utils.IsDevice())
            {
                AY_Android.NativeMail(new string[] { to }, subject, body);
            }
            else
            {
                Debug.Log("Mail to " + to + ": " + subject);
            }
        }
    }
}
