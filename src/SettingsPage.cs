/*
 * Switches between the settings hub panel and its video, audio and multiplayer pages. It forwards
 * control changes either into the video page's pending list or straight to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsPage : MonoBehaviour
{
    [SerializeField] private MainMenu mainMenu;
    [SerializeField] private GameObject branchPanel;
    
    [Header("Pages")]
    [SerializeField] VideoSettingsPage videoSettingsPage;
    [SerializeField] AudioSettingsPage audioSettingsPage;
    [SerializeField] MultiplayerSettingsPage multiplayerSettingsPage;
    

    public void MenuToSettings()
    {
        branchPanel.SetActive(true);
        videoSettingsPage.gameObject.SetActive(false);
        audioSettingsPage.gameObject.SetActive(false);
        multiplayerSettingsPage.gameObject.SetActive(false);
    }

    public void ReturnToSettings(GameObject caller)
    {
        caller.SetActive(false);
        branchPanel.SetActive(true);
    }

    /// <summary>
    /// Turns a resolution dropdown index into two pending entries, for example index 0 into width
    /// 320 and height 180; every other key is queued with its value unchanged. Nothing is saved
    /// until the video page applies.
    /// </summary>
    public void HandleSettingsChange(string key, int value)
    {
        if (key == "resolution")
        {
            videoSettingsPage.AddToChangedSettings(SettingsKeys.screenWidthKey, videoSettingsPage.resolutions[value].width);
            videoSettingsPage.AddToChangedSettings(SettingsKeys.screenHeightKey, videoSettingsPage.resolutions[value].height);
        }
        else
        {
            videoSettingsPage.AddToChangedSettings(key, value);
        }
    }

    public void SaveSettingInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        print("Set setting " + key + " as " + value);
    }

    


}
