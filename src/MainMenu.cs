/*
 * Switches between the menu's panels. Start shows only the main panel, ResetToMenu hides whichever
 * panel called it and reopens the main one, and OpenPlayPage sends a player without a display name
 * to the name page first. DisplayName is static, so the name page and lobby code share it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;

public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMenu = null;

    [SerializeField]
    private GameObject mainMenuPanel = null;


    [SerializeField]
    private ConnectionPage connectionPage = null;

    [SerializeField]
    private NameInput nameInputPage = null;

    [SerializeField]
    private SettingsPage settingsPage = null;

    [SerializeField]
    private PlayPage playPage;

    public static string DisplayName { get; set; }


    // Start is called before the first frame update
    void Start()
    {
        mainMenuPanel.gameObject.SetActive(true);
        connectionPage.gameObject.SetActive(false);
        nameInputPage.gameObject.SetActive(false);
        settingsPage.gameObject.SetActive(false);
        playPage.gameObject.SetActive(false);
    }

    public void ResetToMenu(GameObject caller)
    {
        caller.SetActive(false);
        mainMenuPanel.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    
    public void OpenPlayPage()
    {
        // DisplayName stays null until a name is saved, so the first visit goes through the name
        // page.
        if(DisplayName == null)
        {
            nameInputPage.gameObject.SetActive(true);
        }
        else
        {
            playPage.gameObject.SetActive(true);
        }
    }

}
