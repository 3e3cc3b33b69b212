// Stand-in for Mirror's NetworkManager and its TCP transport (Mirror). Not Mirror's code: a client
// connects and asks for its player with the line "AddPlayer"; no object state crosses the wire.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    public class TelepathyTransport : MonoBehaviour
    {
        public ushort port = 7777;
    }

    public class NetworkManager : MonoBehaviour
    {
        TcpListener listener;
        TcpClient client;
        Task connecting;
        int lastConnectionId;

        public static NetworkManager singleton { get; private set; }

        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public int numPlayers => NetworkServer.connections.Count(c => c.identity);

        int port => GetComponent<TelepathyTransport>()?.port ?? 7777;

        public virtual void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Listens, then joins as the host's own client through connection 0.
        /// </summary>
        public void StartHost()
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            OnStartServer();
            OnStartClient();
            NetworkConnectionToClient host = new NetworkConnectionToClient(0);
            NetworkServer.connections.Add(host);
            OnServerConnect(host);
            OnClientConnect();
        }

        /// <summary>
        /// Connects to networkAddress while the frames go on; Update reports the outcome.
        /// </summary>
        public void StartClient()
        {
            client = new TcpClient();
            connecting = client.ConnectAsync(networkAddress, port);
            OnStartClient();
        }

        public void StopClient()
        {
            if (client == null)
            {
                return;
            }
            client.Close();
            client = null;
            connecting = null;
            OnClientDisconnect();
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        /// <summary>
        /// Asks the server to add this client's player.
        /// </summary>
        public virtual void OnClientConnect()
        {
            if (client == null)
            {
                OnServerAddPlayer(NetworkServer.connections[0]);
            }
            else
            {
                client.GetStream().Write(Encoding.ASCII.GetBytes("AddPlayer\n"));
            }
        }

        public virtual void OnClientDisconnect()
        {
        }

        public virtual void OnServerConnect(NetworkConnectionToClient conn)
        {
        }

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
        }

        /// <summary>
        /// The connection's player object goes with it.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn)
        {
            if (conn.identity)
            {
                NetworkServer.Destroy(conn.identity.gameObject);
            }
        }

        public virtual void ServerChangeScene(string newSceneName) => SceneManager.LoadScene(newSceneName);

        /// <summary>
        /// Each frame: accepts connections, reads their requests, notices closed ones, and follows
        /// this client's connection.
        /// </summary>
        void Update()
        {
            while (listener != null && listener.Pending())
            {
                NetworkConnectionToClient conn = new NetworkConnectionToClient(++lastConnectionId, listener.AcceptTcpClient());
                NetworkServer.connections.Add(conn);
                Debug.Log("Server: connection " + conn.connectionId + " opened");
                OnServerConnect(conn);
            }
            foreach (NetworkConnectionToClient conn in NetworkServer.connections.Where(c => c.client != null).ToArray())
            {
                string received = conn.closed ? null : Receive(conn.client);
                if (received == null)
                {
                    NetworkServer.connections.Remove(conn);
                    Debug.Log("Server: connection " + conn.connectionId + " closed");
                    OnServerDisconnect(conn);
                }
                else if (received.Contains("AddPlayer"))
                {
                    OnServerAddPlayer(conn);
                }
            }
            if (connecting != null && connecting.IsCompleted)
            {
                bool connected = connecting.IsCompletedSuccessfully;
                connecting = null;
                if (connected)
                {
                    OnClientConnect();
                }
                else
                {
                    StopClient();
                }
            }
            else if (client != null && connecting == null && Receive(client) == null)
            {
                StopClient();
            }
        }

        void LateUpdate()
        {
            foreach (NetworkBehaviour behaviour in NetworkServer.spawned.Where(b => b).ToArray())
            {
                behaviour.CheckSyncVars();
            }
        }

        /// <summary>
        /// What the peer has sent ("" for nothing yet), or null once it has closed.
        /// </summary>
        static string Receive(TcpClient peer)
        {
            try
            {
                Socket socket = peer.Client;
                if (!socket.Poll(0, SelectMode.SelectRead))
                {
                    return "";
                }
                byte[] buffer = new byte[Math.Max(socket.Available, 1)];
                int read = socket.Receive(buffer);
                return read > 0 ? Encoding.ASCII.GetString(buffer, 0, read) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
