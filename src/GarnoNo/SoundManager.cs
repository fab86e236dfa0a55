using System.Globalization;
using UnityEngine;

namespace GarnoNo
{
    public enum AudioTypes
    {
        ButtonClick,
        MenuError,
        Reward,
        GameStart,
        GameEnd,
        RingPass,
        Break,
        TargetSplat,
        Fall,
        LongJump,
        TimeNormal,
        ClockTick,
        CollectRuby,
        CollectEndRuby,
        CollectRubyFinal,
        RubyGained,
        BullseyeMenu
    }

    // Plays the game's sounds. There is no audio device here, so a play is one printed line:
    // "sound {type} {pitch}".
    public static class SoundManager
    {
        private const string MuteKey = "SoundManagerMute";

        public static bool Mute
        {
            get { return PlayerPrefs.GetInt(MuteKey, 0) == 1; }
            set { PlayerPrefs.SetInt(MuteKey, value ? 1 : 0); }
        }

        public static void PlaySound(AudioTypes type, float pitch = 1f)
        {
            if (Mute)
                return;

            Debug.Log("sound " + type + " " + pitch.ToString(CultureInfo.InvariantCulture));
        }
    }
}
