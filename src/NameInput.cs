/*
 * Collects and validates the player's display name. Start loads any name saved in PlayerPrefs; if
 * it is valid, SaveName runs at once, setting MainMenu.DisplayName and switching to the play page.
 * OnInputChange enables Confirm only for valid text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using TMPro;

public class NameInput : MonoBehaviour
{
    [SerializeField]
    private MainMenu mainMenu = null;

    [SerializeField]
    private PlayPage playPage = null;
    
    [Header("Name Input UI")]
    [SerializeField]
    private TMP_InputField nameInput = null;

    [SerializeField]
    private Button backButton = null;

    [SerializeField]
    private Button confirmButton = null;

    private string PPnameKey = "DisplayName";

    // Start is called before the first frame update
    void Start()
    {
        SetUpNameInput();
    }

    private void SetUpNameInput()
    {
        // Confirm starts disabled and, with no saved name, stays so until OnInputChange sees valid
        // text.
        confirmButton.interactable = false;

        if (PlayerPrefs.HasKey(PPnameKey))
        {
            nameInput.text = PlayerPrefs.GetString(PPnameKey);
            if (VerifyName(PlayerPrefs.GetString(PPnameKey)))
            {
                // A valid saved name skips this page, because SaveName deactivates this object and
                // opens the play page.
                SaveName();
            }
            OnInputChange();
        }
    }

    public void OnInputChange()
    {
        confirmButton.interactable = VerifyName(nameInput.text);
    }

    /// <summary>
    /// For example, "Ann" passes, "   " fails the whitespace check and "a:b" fails on the colon.
    /// </summary>
    private bool VerifyName(string str)
    {
        //make sure str is not empty
        if (string.IsNullOrWhiteSpace(str)){ return false; }

        // make sure str does not contain any of ; : / or \.

        List<char> bannedChars = new List<char>();
        bannedChars.Add(';');
        bannedChars.Add(':');
        bannedChars.Add('/');
        bannedChars.Add('\\');

        if (DoesStringContainChars(str, bannedChars)) { return false; }
        return true;
    }

    private bool DoesStringContainChars(string str, List<char> bannedChars){

        foreach (char c in bannedChars)
        {
            if(str.Contains(c)){ return true; }
        }
        return false;
    }

    public void SaveName(){

        MainMenu.DisplayName = nameInput.text;

        PlayerPrefs.SetString(PPnameKey, nameInput.text);

        PlayerPrefs.Save();
        
        playPage.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
