/*
 * Converts linear slider values to decibels and writes them to named exposed parameters of the
 * static mixer that AudioSettingsPage sets, and relays audio setting refreshes through a static
 * event.
 */
using UnityEngine;

public class AudioGlobal : MonoBehaviour
{
    const string MIXER_MASTER = "MasterVolume";
    const string MIXER_MUSIC = "MusicVolume";
    const string MIXER_SFX = "SfxVolume";
    const string MIXER_UI = "UiVolume";

    /// <summary>
    /// Volume v becomes 20·log10(v) dB: 1 gives 0 dB, 0.5 about -6 dB, 0.0001 gives -80 dB.
    /// </summary>
    public static void SetMasterVolume(float volume)
    {
        AudioSettingsPage.mixer.SetFloat(MIXER_MASTER, Mathf.Log10(volume) * 20);
    }

    public static void SetMusicVolume(float volume)
    {
        AudioSettingsPage.mixer.SetFloat(MIXER_MUSIC, Mathf.Log10(volume) * 20);
    }

    public static void SetSfxVolume(float volume)
    {
        AudioSettingsPage.mixer.SetFloat(MIXER_SFX, Mathf.Log10(volume) * 20);
    }

    public static void SetUiVolume(float volume)
    {
        AudioSettingsPage.mixer.SetFloat(MIXER_UI, Mathf.Log10(volume) * 20);
    }



    public static event System.Action<string, float> AudioSettingRefresh;

    public static void InvokeSettingRefresh(string key, float value)
    {
        AudioSettingRefresh?.Invoke(key, value);
    }

}
