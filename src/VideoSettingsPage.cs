/*
 * Builds the video page's resolution list and dropdown and gathers pending changes keyed by
 * PlayerPrefs name. Controls feed AddToChangedSettings through SettingsPage; ApplySettings writes
 * every pending entry to PlayerPrefs, then has SettingsInit read them back and apply them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Mirror;

public class VideoSettingsPage : MonoBehaviour 
{
    [SerializeField] SettingsPage parentSettingsPage;
    [SerializeField] SettingsInit settingsInit;

    [Header("Settings")]
    [SerializeField] private TMP_Dropdown resolutionDropdown;
    [SerializeField] private TMP_Dropdown displayModeDropdown;
    [SerializeField] private Button applyButton;

    /// <summary>
    /// Later changes to the same key overwrite earlier ones; entries stay after applying, so the
    /// next apply writes them again.
    /// </summary>
    private IDictionary<string, int> changedSettings = new Dictionary<string, int>();
    private int resCount = 10;
    private int xScale = 16;
    private int yScale = 9;
    public List<Resolution> resolutions = new List<Resolution>();

    public void Start()
    {
        // Sizes step by 20 times the 16:9 ratio: i = 1 gives 320x180 and i = 10 gives 3200x1800.
        for (int i = 1; i <= resCount; i++)
        {
            // The current display's refresh rate is cast to int, dropping any fraction.
            Resolution res = CreateResolution(i * 20 * xScale, i * 20 * yScale, (int)Screen.currentResolution.refreshRateRatio.value);
            resolutions.Add(res);
        }
        foreach (Resolution res in resolutions)
        {
            resolutionDropdown.options.Add(new TMP_Dropdown.OptionData(res.width.ToString() + "x" + res.height.ToString()));
        }
        
    }

    public void AddToChangedSettings(string key, int value)
    {
        changedSettings[key] = value;
        print("Added " + key + " with value " + value + " to changedSettings.");
    }

    public void ApplySettings()
    {
        foreach (var setting in changedSettings)
        {
            print("Saving setting " + setting.Key + " as " + setting.Value);
            parentSettingsPage.SaveSettingInt(setting.Key, setting.Value);
        }
        settingsInit.ApplySettings();
    }

    public Resolution CreateResolution(int width, int height, int refreshRate)
    {
        Resolution res = new Resolution();
        RefreshRate rr = new RefreshRate();
        // Stores the rate as a whole-number ratio over 1.
        rr.numerator = (uint)refreshRate;
        rr.denominator = 1;

        res.width = width;
        res.height = height;
        res.refreshRateRatio = rr;
        return res;

    }





}
