/*
 * Hosting hides the main menu object and starts the lobby manager as both server and local client.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayPage : MonoBehaviour
{
    [SerializeField]
    private NetworkManagerLobby networkManagerLobby = null;

    [SerializeField]
    private MainMenu mainMenu = null;
    public void HostLobby()
    {
        mainMenu.gameObject.SetActive(false);
        networkManagerLobby.StartHost();

    }
}
