/*
 * Reapplies saved settings from PlayerPrefs to the running game: screen size and display mode,
 * vSync, frame-rate cap and four audio volumes. Start runs it once on load, and VideoSettingsPage
 * calls ApplySettings again right after writing its pending changes. A key absent from PlayerPrefs
 * leaves that setting as the engine or audio code already has it, except vSync, which falls back
 * to 1.
 */
using UnityEngine;

public class SettingsInit : MonoBehaviour
{
    /// <summary>
    /// Holds the mode picked from the stored display-mode number; a stored value outside 0 to 2
    /// matches no case and leaves it as last set, which on the first call is the enum's default.
    /// </summary>
    private FullScreenMode fullScreenMode;

    void Start()
    {
        // Keeps the game updating while its window is unfocused.
        Application.runInBackground = true;
        ApplySettings();
    }

    public void ApplySettings()
    {
        print("SettingsInit:");
        // Resolution is applied only when both width and height are stored; with either one
        // missing, the screen is left as it is.
        if (PlayerPrefs.HasKey(SettingsKeys.screenWidthKey) && PlayerPrefs.HasKey(SettingsKeys.screenHeightKey))
        {
            print(SettingsKeys.screenWidthKey + " and " + SettingsKeys.screenHeightKey + " found in PlayerPrefs with values " + PlayerPrefs.GetInt(SettingsKeys.screenWidthKey) + " and " + PlayerPrefs.GetInt(SettingsKeys.screenHeightKey));
            if (PlayerPrefs.HasKey(SettingsKeys.displayModeKey))
            {
                print(SettingsKeys.displayModeKey + " found with value " + PlayerPrefs.GetInt(SettingsKeys.displayModeKey));
                switch (PlayerPrefs.GetInt(SettingsKeys.displayModeKey))
                {
                    case 0: //Full Screen
                        fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                        break;
                    case 1: //Borderless
                        fullScreenMode = FullScreenMode.FullScreenWindow;
                        break;
                    case 2: //Windowed
                        fullScreenMode = FullScreenMode.Windowed;
                        break;
                }

                Screen.SetResolution(PlayerPrefs.GetInt(SettingsKeys.screenWidthKey), PlayerPrefs.GetInt(SettingsKeys.screenHeightKey), fullScreenMode);
            }
            else
            {
                // With no stored display mode, the saved size is applied as a borderless
                // full-screen window.
                Screen.SetResolution(PlayerPrefs.GetInt(SettingsKeys.screenWidthKey), PlayerPrefs.GetInt(SettingsKeys.screenHeightKey), FullScreenMode.FullScreenWindow);
            }
            
        }
        if (PlayerPrefs.HasKey(SettingsKeys.vSyncKey))
        {
            print(SettingsKeys.vSyncKey + " found in PlayerPrefs with value " + PlayerPrefs.GetInt(SettingsKeys.vSyncKey));
            QualitySettings.vSyncCount = PlayerPrefs.GetInt(SettingsKeys.vSyncKey);
        }
        else
        {
            // No saved choice means one vertical blank per frame, so vSync is on by default.
            QualitySettings.vSyncCount = 1;
        }
        if (PlayerPrefs.HasKey(SettingsKeys.maxFPSKey))
        {
            print(SettingsKeys.maxFPSKey + " found in PlayerPrefs with value " + PlayerPrefs.GetInt(SettingsKeys.maxFPSKey));
            Application.targetFrameRate = PlayerPrefs.GetInt(SettingsKeys.maxFPSKey);
        }
        
        
        if (PlayerPrefs.HasKey(SettingsKeys.masterVolumeKey))
        {
            // Volumes are read as floats, unlike the video keys, which are stored as ints.
            AudioGlobal.SetMasterVolume(PlayerPrefs.GetFloat(SettingsKeys.masterVolumeKey));
        }
        if (PlayerPrefs.HasKey(SettingsKeys.musicVolumeKey))
        {
            AudioGlobal.SetMusicVolume(PlayerPrefs.GetFloat(SettingsKeys.musicVolumeKey));
        }
        if (PlayerPrefs.HasKey(SettingsKeys.sfxVolumeKey))
        {
            AudioGlobal.SetSfxVolume(PlayerPrefs.GetFloat(SettingsKeys.sfxVolumeKey));
        }
        if (PlayerPrefs.HasKey(SettingsKeys.uiVolumeKey))
        {
            AudioGlobal.SetUiVolume(PlayerPrefs.GetFloat(SettingsKeys.uiVolumeKey));
        }
    }





}
