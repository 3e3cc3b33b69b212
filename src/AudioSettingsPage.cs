/*
 * Connects four volume sliders to the mixer and stores their values in PlayerPrefs. Awake
 * publishes the inspector-assigned mixer through the static field, then subscribes each named
 * slider to the matching AudioGlobal setter, so each slider change sets a mixer parameter at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class AudioSettingsPage : MonoBehaviour
{
    [SerializeField] private SettingsPage parentSettingsPage;
    /// <summary>
    /// SaveSettings reads these by index in the order master, music, sfx, UI, independently of the
    /// four named sliders subscribed in Awake.
    /// </summary>
    [SerializeField] public Slider[] audioSliders = new Slider[4];
    /// <summary>
    /// Static, so it is not assigned from the inspector: Awake sets it from audioMixer before any
    /// volume setter runs.
    /// </summary>
    [SerializeField] public static AudioMixer mixer;
    [SerializeField] private AudioMixer audioMixer;

    [SerializeField] private Slider MasterVolume;
    [SerializeField] private Slider MusicVolume;
    [SerializeField] private Slider SfxVolume;
    [SerializeField] private Slider UiVolume;

    private void Awake()
    {
        mixer = audioMixer;

        MasterVolume.onValueChanged.AddListener(AudioGlobal.SetMasterVolume);
        MusicVolume.onValueChanged.AddListener(AudioGlobal.SetMusicVolume);
        SfxVolume.onValueChanged.AddListener(AudioGlobal.SetSfxVolume);
        UiVolume.onValueChanged.AddListener(AudioGlobal.SetUiVolume);

    }

    /// <summary>
    /// Only calls PlayerPrefs.SetFloat under the SettingsKeys keys; nothing here calls
    /// PlayerPrefs.Save.
    /// </summary>
    public void SaveSettings()
    {
        PlayerPrefs.SetFloat(SettingsKeys.masterVolumeKey, audioSliders[0].value);
        PlayerPrefs.SetFloat(SettingsKeys.musicVolumeKey, audioSliders[1].value);
        PlayerPrefs.SetFloat(SettingsKeys.sfxVolumeKey, audioSliders[2].value);
        PlayerPrefs.SetFloat(SettingsKeys.uiVolumeKey, audioSliders[3].value);
    }

}
