using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

/// <summary>
/// Per-player lobby object: mirrors shared lobby state into fixed four-slot UI arrays, so at most
/// four players and four characters can be shown.
/// </summary>
public class LobbyPlayer : NetworkBehaviour
{
    [Header("UI")]

    [SerializeField] private TMP_Text[] playerNameTexts = new TMP_Text[4];
    [SerializeField] private TMP_Text[] playerReadyTexts = new TMP_Text[4];
    [SerializeField] private TMP_Text[] characterPlayerPicks = new TMP_Text[4];
    [SerializeField] private GameObject lobbyUI = null;
    [SerializeField] private Button startGameButton = null;
    [SerializeField] private Button[] characterButtons = new Button[4];

    /// <summary>
    /// Display name, ready flag and character are written on the server and synced; each change
    /// triggers a UI refresh.
    /// </summary>
    [SyncVar(hook = nameof(OnDisplayNameChanged))]
    public string DisplayName = "Loading...";
    [SyncVar(hook = nameof(OnReadyStatusChanged))]
    public bool IsReady = false;
    [SyncVar(hook = nameof(OnSelectedCharacterChanged))]
    public string SelectedCharacter = null;
    private bool isLeader;
    /// <summary>
    /// Write-only; also shows or hides the start button, so it must be set before the object is
    /// spawned.
    /// </summary>
    public bool IsLeader
    {
        set
        {
            isLeader = value;
            if (startGameButton != null)
            {
                startGameButton.gameObject.SetActive(value);
            }
            else
            {
                Debug.LogWarning("No startGameButton assigned!");
            }
        }
    }

    private NetworkManagerLobby room;
    public NetworkManagerLobby Room
    {
        get
        {
            // Cached after the first lookup; stays null if the active NetworkManager is not a
            // NetworkManagerLobby.
            if (room != null) { return room; }
            return room = NetworkManager.singleton as NetworkManagerLobby;
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // Prevent duplicate player addition to Room.RoomPlayers
        if (!Room.RoomPlayers.Contains(this))
        {
            Room.RoomPlayers.Add(this);
        }
        else
        {
            Debug.LogWarning($"Duplicate player detected: {DisplayName}, ID [{netId}]");
        }

        // Handle start button disabling for non-leaders
        if (!isLeader)
        {
            startGameButton.gameObject.SetActive(false);
        }
        else
        {
            startGameButton.gameObject.SetActive(true);
            startGameButton.interactable = false; // Disable start button for leader initially
        }

        // Refresh the UI for the joining player and notify others
        foreach (LobbyPlayer player in Room.RoomPlayers)
        {
            player.RefreshLobbyUI();
        }

        UpdateDisplay();
        RefreshButtons();
        StartCoroutine(DelayedInitialUIUpdate());
    }

    /// <summary>
    /// Waits until every listed player is client-side before the refresh, so the first refresh
    /// covers all slots.
    /// </summary>
    private IEnumerator DelayedInitialUIUpdate()
    {
        yield return new WaitUntil(() => Room.RoomPlayers.All(p => p.isClient));
        RefreshLobbyUI();
    }






    public override void OnStopClient()
    {
        if (!Room || Room.RoomPlayers == null)
        {
            return;
        }

        // Slots shift down after removal, so a later player may move into slot zero.
        Room.RoomPlayers.Remove(this);

        UpdateDisplay();
        RefreshButtons();
    }

    public override void OnStartAuthority()
    {
        // Sends the name saved in the main menu; a null name, if none was saved, reaches the
        // server as null.
        CmdSetDisplayName(MainMenu.DisplayName);
        lobbyUI.SetActive(true);
    }

    public void Start()
    {
        // Only the local player's copy shows the lobby canvas.
        lobbyUI.SetActive(isLocalPlayer);
        

    }

    // A local refresh, not a ClientRpc: the SyncVar hooks and OnStartClient call it on remote
    // clients too, and only the server may send a ClientRpc.
    public void RefreshLobbyUI()
    {
        UpdateDisplay();
        RefreshButtons();
    }

    private void OnDisplayNameChanged(string oldValue, string newValue) =>
    RefreshLobbyUI();
    

    private void OnReadyStatusChanged (bool oldValue, bool newValue) =>
        RefreshLobbyUI();

    private void OnSelectedCharacterChanged(string oldValue, string newValue) =>
        RefreshLobbyUI();

    private void UpdateDisplay()
    {
        // Update player names and ready statuses
        for (int i = 0; i < Room.RoomPlayers.Count; i++)
        {
            // Rich text stays off so names can't inject markup; the ready text below relies on
            // colour tags.
            playerNameTexts[i].richText = false;
            playerNameTexts[i].text = Room.RoomPlayers[i].DisplayName;
            playerReadyTexts[i].text = Room.RoomPlayers[i].IsReady ? "<color=green>Ready</color>" : "<color=red>Not Ready</color>";
        }

        // Clear remaining slots
        for (int i = Room.RoomPlayers.Count; i < playerNameTexts.Length; i++)
        {
            playerNameTexts[i].text = "";
            playerReadyTexts[i].text = "";
        }

        // Update character picks
        for (int i = 0; i < Room.Characters.Count; i++)
        {
            var characterName = Room.Characters[i];
            var selectingPlayer = Room.RoomPlayers.FirstOrDefault(p => p.SelectedCharacter == characterName);
            characterPlayerPicks[i].richText = false;
            characterPlayerPicks[i].text = selectingPlayer != null ? selectingPlayer.DisplayName : "";
        }

        // Force canvas updates
        Canvas.ForceUpdateCanvases();
    }


    [Command]
    private void CmdSetDisplayName (string displayName)
    {
        DisplayName = displayName;
    }

    [Command]
    private void CmdReadyUp()
    {
        // Toggles, so a second click un-readies the player.
        IsReady = !IsReady;
        Room.NotifyPlayersOfReadyState();
        RpcRefreshLobbyUIForAll();
    }

    [Command]
    private void CmdSelectCharacter(string character)
    {
        // Prevent selection if already taken by another player
        if (Room.RoomPlayers.Any(p => p.SelectedCharacter == character && p != this))
        {
            return; // Do not allow selection
        }

        SelectedCharacter = character;
        foreach (LobbyPlayer player in Room.RoomPlayers)
        {
            player.RpcRefreshButtons();  // Make sure all clients refresh their buttons
            RpcRefreshLobbyUIForAll();  // Also refresh the lobby UI as selections may have changed
        }
    }


    [Command]
    private void CmdStartGame()
    {
        // Only the connection holding slot zero may start, whatever the client-side isLeader says.
        if (Room.RoomPlayers[0].connectionToClient != connectionToClient) { return; }

        if (!Room.CanStart()) { return; }

        Room.StartGame();
    }

    [ClientRpc]
    private void RpcRefreshButtons()
    {
        RefreshButtons();
    }

    [ClientRpc]
    private void RpcRefreshLobbyUIForAll()
    {
        UpdateDisplay();
        RefreshButtons();
    }


    private void RefreshButtons()
    {
        // Remote players' copies never enable their buttons; only the local player picks.
        if (!isLocalPlayer)
        {
            // If this instance is not the local player, disable all buttons
            foreach (Button button in characterButtons)
            {
                button.interactable = false;
            }
            return;
        }

        for (int i = 0; i < Room.Characters.Count; i++)
        {
            var characterName = Room.Characters[i];
            bool isTaken = Room.RoomPlayers.Any(p => p.SelectedCharacter == characterName && p != this);
            // The player's own pick stays clickable, so reselecting it is allowed.
            characterButtons[i].interactable = !isTaken;  // Disable button if character is taken by another player
        }
    }

    public void OnSelectCharacter(int index)
    {
        if (!isLocalPlayer)
        {
            return;  // Not local player, return immediately
        }
        // The index must be within Characters; an out-of-range value throws before any command is
        // sent.
        CmdSelectCharacter(Room.Characters[index]);
    }


    public void OnReadyButtonClicked()
    {
        if (!isOwned) { return; }

        CmdReadyUp();
    }

    public void OnStartButtonClicked()
    {
        if (!isLeader) { return; }

        CmdStartGame();
    }

    public void HandleReadyToStart(bool ready)
    {
        // Non-leaders ignore this, so NotifyPlayersOfReadyState can call every player.
        if (!isLeader || startGameButton == null) { return; }  // Check if startGameButton is not null

        startGameButton.interactable = ready;
    }
}
