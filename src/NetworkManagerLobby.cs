/*
 * Runs the lobby on Mirror's network manager. The server refuses joins once full or outside the
 * menu scene, and spawns one LobbyPlayer per added player, with the first as leader. CanStart
 * requires every player ready and with a character. StartGame then loads GameScene, and the
 * scene-change override first swaps each lobby player for a GamePlayer carrying its name and
 * character.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NetworkManagerLobby : NetworkManager
{
    [SerializeField] [Scene] private string menuScene = string.Empty;
    [SerializeField] private LobbyPlayer lobbyPlayerPrefab = null;
    [SerializeField] private GamePlayer gamePlayerPrefab = null;

    public static event System.Action OnPlayerConnected;
    public static event System.Action OnPlayerDisconnected;

    /// <summary>
    /// LobbyPlayer.OnStartClient fills this list, and it is emptied on disconnect or server stop.
    /// List order sets the slot order, and CmdStartGame treats index 0 as leader.
    /// </summary>
    public List<LobbyPlayer> RoomPlayers { get; } = new List<LobbyPlayer>();
    public List<GamePlayer> GamePlayers { get; } = new List<GamePlayer>();

    /// <summary>
    /// Index order matches the lobby's character buttons and pick labels, so reordering changes
    /// which button picks which name.
    /// </summary>
    public List<string> Characters { get; } = new List<string> { "commando", "general", "medic", "jeff" };

    private int minPlayers = 1;

    public override void OnStartServer()
    {
        // Server and client both load the SpawnablePrefabs resources folder, so the same prefab
        // set is spawnable on each side.
        spawnPrefabs = Resources.LoadAll<GameObject>("SpawnablePrefabs").ToList();
    }

    public override void OnStartClient()
    {
        var spawnablePrefabs = Resources.LoadAll<GameObject>("SpawnablePrefabs");

        foreach (var prefab in spawnablePrefabs)
        {
            NetworkClient.RegisterPrefab(prefab);
        }
    }

    public override void OnClientConnect()
    {
        base.OnClientConnect();
        if (OnPlayerConnected != null) { OnPlayerConnected(); }
    }


    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();
        if (OnPlayerDisconnected != null) { OnPlayerDisconnected(); }
    }

    public override void OnServerConnect(NetworkConnectionToClient conn)
    {
        // Refuses a connection once numPlayers reaches maxConnections, and also any joiner once
        // the active scene is no longer the menu.
        if (numPlayers >= maxConnections)
        {
            conn.Disconnect();
            return;
        }

        if(SceneManager.GetActiveScene().path != menuScene)
        {
            conn.Disconnect();
            return;
        }
        

    }

    //called after OnServerConnect, and will run after the player joins and ready is called
    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        if(SceneManager.GetActiveScene().path == menuScene)
        {
            // The player added while RoomPlayers is still empty becomes leader.
            bool isLeader = RoomPlayers.Count == 0;
            LobbyPlayer lobbyPlayerInstance = Instantiate(lobbyPlayerPrefab);
            print("instantiated player");

            lobbyPlayerInstance.IsLeader = isLeader;

            lobbyPlayerInstance.SelectedCharacter = null;



            NetworkServer.AddPlayerForConnection(conn, lobbyPlayerInstance.gameObject);
        }
    }

    public override void OnServerDisconnect(NetworkConnectionToClient conn)
    {
        // conn.identity is absent when the connection never got a player, so nothing is removed
        // then.
        if (conn.identity) {
            var player = conn.identity.GetComponent<LobbyPlayer>();
            RoomPlayers.Remove(player);
        }
        base.OnServerDisconnect(conn);
    }

    public override void OnStopServer()
    {
        RoomPlayers.Clear();
    }

    public bool CanStart()
    {
        // minPlayers is 1, so one ready player with a character can start, while any unready or
        // characterless player blocks it.
        if(RoomPlayers.Count < minPlayers) { return false; }

        foreach(var player in RoomPlayers)
        {
            if(!player.IsReady) { return false; }

            if(player.SelectedCharacter == null) { return false; }
        }
        return true;
    }

    public void NotifyPlayersOfReadyState()
    {
        foreach (var player in RoomPlayers) {
            // HandleReadyToStart ignores non-leaders, so only the leader's start button reflects
            // the result.
            player.HandleReadyToStart(CanStart());
        }
    }

    public void StartGame()
    {
        if(SceneManager.GetActiveScene().path == menuScene)
        {
            if(!CanStart()) { return; }
            // This goes through the override below, which performs the lobby-to-game player swap.
            ServerChangeScene("GameScene");
        }
    }

    public override void ServerChangeScene(string newSceneName)
    {
        //If we are transitioning from menu scene, to any scene that starts with GameScene, aka a game level...
        if(SceneManager.GetActiveScene().path == menuScene && newSceneName.StartsWith("GameScene"))
        {
            // Each lobby player is swapped for a game player carrying its name and character
            // before the scene load.
            // A snapshot: destroying a lobby player removes it from RoomPlayers.
            foreach (var roomPlayer in RoomPlayers.ToList())
            {
                

                var conn = roomPlayer.connectionToClient;
                var gameplayerInstance = Instantiate(gamePlayerPrefab);
                gameplayerInstance.SetDisplayName(roomPlayer.DisplayName);
                gameplayerInstance.SelectedCharacter = roomPlayer.SelectedCharacter;

                NetworkServer.Destroy(conn.identity.gameObject);//destroys the lobby player object of this connection

                NetworkServer.ReplacePlayerForConnection(conn, gameplayerInstance.gameObject, false); //replaces player for connection: connection, new player, keep authority (no)
            }
        }

        base.ServerChangeScene(newSceneName);
    }
}
