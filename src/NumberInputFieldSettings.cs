using UnityEngine;
using TMPro;

/// <summary>
/// Mirrors an integer PlayerPrefs entry into the input field on this object; requires a
/// TMP_InputField on the same GameObject.
/// </summary>
public class NumberInputFieldSettings : MonoBehaviour
{
    [SerializeField] private SettingsPage settingsPage;
    [SerializeField] private string playerPrefsKey;
    private TMP_InputField parentInputField;

    void Start()
    {
        parentInputField = GetComponent<TMP_InputField>();
        if (playerPrefsKey == null) { Debug.LogWarning("Number input " + parentInputField.gameObject.name + " does not have a playerPrefsKey set."); return; }
        SetUpInputField();
    }

    private void SetUpInputField()
    {
        if (PlayerPrefs.HasKey(playerPrefsKey))
        {
            parentInputField.text = PlayerPrefs.GetInt(playerPrefsKey).ToString();
        }
    }

    private int textLen = -1;
    public void OnInputChange()
    {
        // Writes straight to PlayerPrefs on every change that reads as a whole number, not through
        // the video page's pending changes; an empty field or a lone minus sign saves nothing.
        if (int.TryParse(parentInputField.text, out int number))
        {
            settingsPage.SaveSettingInt(playerPrefsKey, number);
        }
    }

}
