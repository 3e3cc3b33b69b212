/*
 * Binds a toggle to one PlayerPrefs key. On Start it shows the stored value, or defaultValue when
 * nothing is stored, then queues each flip as 1 or 0 through SettingsPage as a pending video
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSettings : MonoBehaviour
{

    [SerializeField] private SettingsPage settingsPage;
    [SerializeField] private string playerPrefsKey;
    [SerializeField] private bool defaultValue;
    private Toggle parentToggle;


    // Start is called before the first frame update
    void Start()
    {
        parentToggle = GetComponent<Toggle>();
        parentToggle.isOn = SetupToggleValue();
        
        if (playerPrefsKey == null)
        {
            Debug.LogWarning("Toggle " + parentToggle.gameObject.name + " does not have a playerPrefsKey set."); return; 
        }

        // The listener is registered after isOn is set, so showing the stored value queues no
        // change.
        parentToggle.onValueChanged.AddListener(delegate
        {
            settingsPage.HandleSettingsChange(playerPrefsKey, parentToggle.isOn ? 1 : 0);
        });
    }

    private bool SetupToggleValue()
    {
        if (playerPrefsKey == null) return defaultValue;
        if (!PlayerPrefs.HasKey(playerPrefsKey)) return defaultValue;
        // Only a stored 1 reads as on; any other stored number reads as off.
        if (PlayerPrefs.GetInt(playerPrefsKey) == 1) return true;
        return false;
    }




}
