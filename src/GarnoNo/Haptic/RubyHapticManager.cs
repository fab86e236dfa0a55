using UnityEngine;

namespace GarnoNo.Haptic
{
    public enum HapticTypes
    {
        Selection,
        Failure,
        LightImpact,
        MediumImpact,
        HeavyImpact
    }

    // Vibrates the device. There is no device here, so a vibration is one printed line:
    // "haptic {type}".
    public static class RubyHapticManager
    {
        private const string DisabledKey = "RubyHapticManagerDisabled";

        public static bool IsDisabled
        {
            get { return PlayerPrefs.GetInt(DisabledKey, 0) == 1; }
            set { PlayerPrefs.SetInt(DisabledKey, value ? 1 : 0); }
        }

        // defaultToRegularVibrate: on a device without the haptic engine, fall back to a plain
        // vibration. Every device here has the engine, so it changes nothing.
        public static void Haptic(HapticTypes type, bool defaultToRegularVibrate = false)
        {
            if (IsDisabled)
                return;

            Debug.Log("haptic " + type);
        }
    }
}
