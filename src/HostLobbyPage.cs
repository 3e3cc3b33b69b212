/*
 * Forwards the host action to the parent PlayPage's HostLobby.
 */
using UnityEngine;

public class HostLobbyPage : MonoBehaviour
{

    [SerializeField] private PlayPage parentPlayPage;

    public void HostLobby()
    {
        parentPlayPage.HostLobby();
    }
}
