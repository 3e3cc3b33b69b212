// Stand-in for Mirror's objects, attributes and server (Mirror), host mode in one process. Not
// Mirror's code: Commands and ClientRpcs are plain calls, a [SyncVar] hook is called when a frame
// finds its field changed, and no object state crosses the wire.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SceneAttribute : Attribute
    {
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public uint netId { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        readonly Dictionary<FieldInfo, object> synced = new Dictionary<FieldInfo, object>();

        public uint netId { get; internal set; }

        public NetworkConnectionToClient connectionToClient { get; internal set; }

        public bool isClient { get; internal set; }

        public bool isOwned { get; internal set; }

        public bool isLocalPlayer { get; internal set; }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        /// <summary>
        /// Calls the hook of each [SyncVar] whose value differs from the one last seen.
        /// </summary>
        internal void CheckSyncVars()
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                string hook = field.GetCustomAttribute<SyncVarAttribute>()?.hook;
                if (hook == null)
                {
                    continue;
                }
                object value = field.GetValue(this);
                if (synced.TryGetValue(field, out object old) && !Equals(old, value))
                {
                    MethodInfo method = GetType().GetMethod(hook, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    Engine.Guard(() => method.Invoke(this, new[] { old, value }));
                }
                synced[field] = value;
            }
        }
    }

    public class NetworkConnectionToClient
    {
        internal readonly TcpClient client;
        internal bool closed;

        /// <summary>
        /// Connection 0 is the host's own; a remote one comes with its socket.
        /// </summary>
        public NetworkConnectionToClient(int connectionId, TcpClient client = null)
        {
            this.connectionId = connectionId;
            this.client = client;
        }

        public int connectionId { get; }

        public NetworkIdentity identity { get; internal set; }

        public void Disconnect()
        {
            closed = true;
            client?.Close();
        }
    }

    public static class NetworkServer
    {
        internal static readonly List<NetworkConnectionToClient> connections = new List<NetworkConnectionToClient>();
        internal static readonly List<NetworkBehaviour> spawned = new List<NetworkBehaviour>();
        static uint lastNetId;

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            Spawn(conn, player);
            return true;
        }

        public static bool ReplacePlayerForConnection(NetworkConnectionToClient conn, GameObject player, bool keepAuthority = false)
        {
            Spawn(conn, player);
            return true;
        }

        /// <summary>
        /// Gives the player its netId and owner; the host's own player is owned and local here.
        /// </summary>
        static void Spawn(NetworkConnectionToClient conn, GameObject player)
        {
            conn.identity = player.GetComponent<NetworkIdentity>();
            conn.identity.netId = ++lastNetId;
            bool local = conn.connectionId == 0;
            NetworkBehaviour[] behaviours = player.GetComponents<NetworkBehaviour>();
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                behaviour.netId = lastNetId;
                behaviour.connectionToClient = conn;
                behaviour.isClient = true;
                behaviour.isOwned = local;
                behaviour.isLocalPlayer = local;
                behaviour.CheckSyncVars();
                spawned.Add(behaviour);
            }
            foreach (NetworkBehaviour behaviour in behaviours)
            {
                Engine.Guard(behaviour.OnStartClient);
                if (local)
                {
                    Engine.Guard(behaviour.OnStartAuthority);
                }
            }
        }

        public static void Destroy(GameObject obj)
        {
            foreach (NetworkBehaviour behaviour in obj.GetComponents<NetworkBehaviour>())
            {
                Engine.Guard(behaviour.OnStopClient);
                spawned.Remove(behaviour);
            }
            UnityEngine.Object.Destroy(obj);
        }
    }

    public static class NetworkClient
    {
        /// <summary>
        /// Nothing is spawned from the wire here, so the prefab is not needed.
        /// </summary>
        public static void RegisterPrefab(GameObject prefab)
        {
        }
    }
}
