using RalbeVex.Private;
using UnityEngine;

namespace RalbeVex.Public
{
    public static class AY_AudioMgr
    {
        /// <summary>
        /// Saved under sys/sound_mute; a muted game plays no sound at all.
        /// </summary>
        public static bool soundMute
        {
            get { return AY_Data.GetBool(AY_Const.CATEG_SYS, "sound_mute", false); }
            set { AY_Data.SetBool(AY_Const.CATEG_SYS, "sound_mute", value, true); }
        }

        /// <summary>
        /// The native sound pool on a device, the engine's audio elsewhere.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (!AY_Utils.IsDevice())
            {
                PlaySoundByUnity(soundName);
            }
            else if (!soundMute)
            {
                AY_Android.PlaySound(soundName);
            }
        }

        /// <summary>
        /// The engine stand-in has no mixer: playing a clip prints its name.
        /// </summary>
        public static void PlaySoundByUnity(string soundName)
        {
            if (soundMute)
            {
                return;
            }
            Debug.Log("Sound: " + soundName);
        }
    }
}
