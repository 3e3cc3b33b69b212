/*
 * Names the PlayerPrefs keys that the settings code reads and writes, so readers and writers
 * agree; the video keys hold ints, while the four volume keys are read as floats.
 */
using UnityEngine;

public class SettingsKeys : MonoBehaviour
{
    public static readonly string screenWidthKey = "screenWidth";
    public static readonly string screenHeightKey = "screenHeight";
    public static readonly string displayModeKey = "displayMode";
    public static readonly string vSyncKey = "vSync";
    public static readonly string maxFPSKey = "maxFPS";
    public static readonly string masterVolumeKey = "masterVolume";
    public static readonly string musicVolumeKey = "musicVolume";
    public static readonly string sfxVolumeKey = "sfxVolume";
    public static readonly string uiVolumeKey = "uiVolume";


}
