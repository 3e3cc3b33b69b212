/*
 * Binds a TMP_Dropdown on the same object to a PlayerPrefs integer. Start restores the stored
 * index, then reports each later change to the settings page under that key.
 */
using UnityEngine;
using TMPro;

public class DropdownSettings : MonoBehaviour
{
    [SerializeField]
    private SettingsPage settingsPage = null;

    [SerializeField]
    string playerPrefsKey = null;

    private TMP_Dropdown parentDropdown;

    // Start is called before the first frame update
    void Start()
    {
        parentDropdown = GetComponent<TMP_Dropdown>();
        if(string.IsNullOrEmpty(playerPrefsKey)) { Debug.LogWarning("Dropdown " +  parentDropdown.gameObject.name +  " does not have a playerPrefsKey set."); return; }

        SetUpDropdown();

        // The listener is added after the restore, so setting value from PlayerPrefs does not echo
        // back into HandleSettingsChange.
        parentDropdown.onValueChanged.AddListener(delegate { settingsPage.HandleSettingsChange(playerPrefsKey, parentDropdown.value); });
    }

    private void SetUpDropdown()
    {
        if (PlayerPrefs.HasKey(playerPrefsKey))
        {
            parentDropdown.value = PlayerPrefs.GetInt(playerPrefsKey);
        }
    }
}
