/*
 * Drives the join-by-address screen. Join disables its button, copies the typed address into the
 * lobby manager and starts a client. The button is re-enabled when the address is blank, when a
 * player connects (which also hides this page) or when one disconnects. The static connect and
 * disconnect handlers are attached only while the page is enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class ConnectionPage : MonoBehaviour
{
    [SerializeField] private MainMenu mainMenu;
    [SerializeField] private NetworkManagerLobby networkManagerLobby;
    [SerializeField] private TMP_InputField ipInputField;
    [SerializeField] private Button backButton;
    [SerializeField] private Button joinButton;


    public void OnEnable()
    {

        NetworkManagerLobby.OnPlayerConnected += HandlePlayerConnected;
        NetworkManagerLobby.OnPlayerDisconnected += HandlePlayerDisconnected;

    }

    public void OnDisable()
    {
        NetworkManagerLobby.OnPlayerConnected -= HandlePlayerConnected;
        NetworkManagerLobby.OnPlayerDisconnected -= HandlePlayerDisconnected;
    }


    public bool ChangeIP()
    {
        // Blank or whitespace-only input leaves the previous network address unchanged.
        if (string.IsNullOrWhiteSpace(ipInputField.text))
        {
            return false;
        }

        networkManagerLobby.networkAddress = ipInputField.text;
        return true;
    }


    public void Join()
    {
        // Stays disabled until a rejected address, a connect or a disconnect turns it back on.
        joinButton.interactable = false;


        if (ChangeIP())
        {
            networkManagerLobby.StartClient();
        } else
        {
            joinButton.interactable = true;
        }

    }

    public void Close()
    {
        networkManagerLobby.StopClient();
    }


    private void HandlePlayerConnected()
    {
        joinButton.interactable = true;
        gameObject.SetActive(false);
    }

    private void HandlePlayerDisconnected()
    {
        joinButton.interactable = true;
    }

  
}
