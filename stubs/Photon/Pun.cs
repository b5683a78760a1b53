// Stand-in for Photon PUN 2: one local client and an in-memory server of rooms, no network.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun;

public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }

public struct PhotonMessageInfo { }

public class PhotonStream
{
    private readonly Queue<object> data;

    public PhotonStream(bool write, object[] incomingData = null)
    {
        IsWriting = write;
        data = new Queue<object>(incomingData ?? new object[0]);
    }

    public bool IsWriting { get; }
    public bool IsReading => !IsWriting;
    public void SendNext(object obj) => data.Enqueue(obj);
    public object ReceiveNext() => data.Dequeue();
    public object[] ToArray() => data.ToArray();
}

public class PhotonTransformView : MonoBehaviour { }

public static class PunExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public class MonoBehaviourPun : MonoBehaviour
{
    private PhotonView pvCache;

    public PhotonView photonView => pvCache != null ? pvCache : (pvCache = GetComponent<PhotonView>());
}

public class MonoBehaviourPunCallbacks : MonoBehaviourPun
{
    public virtual void OnEnable()
    {
        if (!PhotonNetwork.targets.Contains(this)) PhotonNetwork.targets.Add(this);
    }

    public virtual void OnDisable() => PhotonNetwork.targets.Remove(this);

    public virtual void OnConnectedToMaster() { }
    public virtual void OnJoinedLobby() { }
    public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
    public virtual void OnCreatedRoom() { }
    public virtual void OnJoinedRoom() { }
    public virtual void OnCreateRoomFailed(short returnCode, string message) { }
    public virtual void OnJoinRoomFailed(short returnCode, string message) { }
    public virtual void OnDisconnected(DisconnectCause cause) { }
}

public class PhotonView : MonoBehaviour
{
    private int viewId;

    public int ViewID
    {
        get => viewId;
        set
        {
            if (PhotonNetwork.views.TryGetValue(viewId, out PhotonView old) && ReferenceEquals(old, this)) PhotonNetwork.views.Remove(viewId);
            viewId = value;
            if (value != 0) PhotonNetwork.views[value] = this;
        }
    }

    public Player Owner { get; internal set; }
    public bool IsMine => Owner == PhotonNetwork.LocalPlayer || (Owner == null && PhotonNetwork.IsMasterClient);

    private void Awake()
    {
        PhotonHost.Ensure();
        if (viewId == 0) ViewID = PhotonNetwork.NewViewId();
    }

    public static PhotonView Find(int viewID) => PhotonNetwork.views.TryGetValue(viewID, out PhotonView view) && view != null ? view : null;

    public void TransferOwnership(Player newOwner) => Owner = newOwner;

    public void RPC(string methodName, RpcTarget target, params object[] parameters)
    {
        if (this == null) return;
        if (target != RpcTarget.MasterClient) PhotonHost.SentRpcs.Add(new PhotonHost.SentRpc(viewId, methodName, target.ToString(), parameters));
        // Every target except Others and OthersBuffered runs here at once, and MasterClient is not
        // recorded. In PUN, the ViaServer targets run locally only when the server echoes the call
        // back.
        if (target != RpcTarget.Others && target != RpcTarget.OthersBuffered) Run(methodName, parameters);
    }

    public void RPC(string methodName, Player targetPlayer, params object[] parameters)
    {
        if (this == null) return;
        if (targetPlayer != null && targetPlayer.IsLocal) Run(methodName, parameters);
        else PhotonHost.SentRpcs.Add(new PhotonHost.SentRpc(viewId, methodName, targetPlayer, parameters));
    }

    private void Run(string methodName, object[] args)
    {
        args = args ?? new object[0];
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpc(behaviour.GetType(), methodName);
            if (method == null) continue;
            ParameterInfo[] ps = method.GetParameters();
            // Missing arguments take the parameters' defaults here; PUN instead needs a method
            // whose parameters match the arguments and logs an error when none does.
            object[] call = ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray();
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, call, null);
        }
    }

    private static MethodInfo FindRpc(System.Type type, string name)
    {
        for (; type != null; type = type.BaseType)
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) return m;
        return null;
    }
}

public static class PhotonNetwork
{
    internal static readonly List<MonoBehaviourPunCallbacks> targets = new();
    internal static readonly List<(int Frame, System.Action<MonoBehaviourPunCallbacks> Call)> calls = new();
    internal static readonly List<Room> rooms = new();
    internal static readonly Dictionary<int, PhotonView> views = new();
    internal static int nextViewId = 1;
    internal static bool connected, inLobby;
    internal static Room room;
    internal static System.Action<MonoBehaviourPunCallbacks> pendingDisconnect;

    static PhotonNetwork() => PhotonHost.Ensure();

    public static Player LocalPlayer { get; internal set; } = new Player(1);
    public static bool IsConnected => connected;
    public static bool InRoom => room != null;
    public static Room CurrentRoom => room;
    /// <summary>
    /// Fixed at true, so this client always acts as master; in PUN, only one client in a room is
    /// master.
    /// </summary>
    public static bool IsMasterClient => true;

    public static bool ConnectUsingSettings()
    {
        if (connected || pendingDisconnect != null) return false; // PUN connects only from Disconnected
        connected = true;
        Queue(t => t.OnConnectedToMaster());
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connected || room != null) return false;
        inLobby = true;
        Queue(t => t.OnJoinedLobby());
        ListRooms(rooms.Where(r => r.IsVisible).Select(r => r.ListEntry()).ToArray());
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
    {
        if (!connected || room != null) return false;
        if (FindRoom(roomName) != null)
        {
            Queue(t => t.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
            return true;
        }
        RoomOptions o = roomOptions ?? new RoomOptions();
        Room created = new Room { Name = roomName, PlayerCount = 1, MaxPlayers = o.MaxPlayers, IsVisible = o.IsVisible };
        if (o.CustomRoomPropertiesForLobby != null) created.LobbyProps = o.CustomRoomPropertiesForLobby;
        if (o.CustomRoomProperties != null) foreach (var p in o.CustomRoomProperties) created.CustomProperties[p.Key] = p.Value;
        rooms.Add(created);
        Enter(created);
        Queue(t => t.OnCreatedRoom());
        Queue(t => t.OnJoinedRoom());
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null) return false;
        Room found = FindRoom(roomName);
        if (found == null) Queue(t => t.OnJoinRoomFailed(32758, "Game does not exist"));
        else if (found.MaxPlayers > 0 && found.PlayerCount >= found.MaxPlayers) Queue(t => t.OnJoinRoomFailed(32765, "Game full"));
        else
        {
            found.PlayerCount++;
            Enter(found);
            Queue(t => t.OnJoinedRoom());
        }
        return true;
    }

    public static void Disconnect()
    {
        if (!connected) return;
        if (room != null && --room.PlayerCount <= 0) rooms.Remove(room);
        room = null;
        inLobby = false;
        connected = false;
        Queue(pendingDisconnect = t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
    }

    /// <summary>
    /// Works outside a room and passes neither group nor data to the object. PUN logs an error and
    /// returns null before the client has joined a room.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        => Spawn(prefabName, position, rotation, LocalPlayer);

    public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        => Spawn(prefabName, position, rotation, null);

    /// <summary>
    /// Only destroys the local object; PUN removes a networked object on every client and requires
    /// the caller to own it or be the master client.
    /// </summary>
    public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);

    internal static GameObject Spawn(string path, Vector3 position, Quaternion rotation, Player owner)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        return EngineHost.InstantiateBeforeWake(prefab, position, rotation, copy =>
        {
            foreach (PhotonView view in copy.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = NewViewId();
                view.Owner = owner;
            }
        });
    }

    internal static int NewViewId()
    {
        while (views.ContainsKey(nextViewId)) nextViewId++;
        return nextViewId++;
    }

    private static void Enter(Room r) { room = r; inLobby = false; }

    internal static Room FindRoom(string name) => rooms.FirstOrDefault(r => r.Name == name);

    internal static void Queue(System.Action<MonoBehaviourPunCallbacks> call) => calls.Add((EngineHost.CallFrame, call));

    // The whole list when the lobby is joined, then only the rooms that changed, as PUN 2.
    internal static void ListRooms(params RoomInfo[] changed)
    {
        if (!inLobby) return;
        List<RoomInfo> list = changed.ToList();
        Queue(t => t.OnRoomListUpdate(list));
    }
}

public static class PhotonHost
{
    public record SentRpc(int ViewID, string Method, object Target, object[] Args);

    public static readonly List<SentRpc> SentRpcs = new();

    static PhotonHost() => Ensure();

    // Idempotent: hooks the dispatch and the reset into the engine once.
    internal static void Ensure()
    {
        EngineHost.AfterUpdate -= Dispatch;
        EngineHost.AfterUpdate += Dispatch;
        EngineHost.OnReset -= Reset;
        EngineHost.OnReset += Reset;
    }

    public static void Reset()
    {
        PhotonNetwork.targets.Clear();
        PhotonNetwork.calls.Clear();
        PhotonNetwork.rooms.Clear();
        PhotonNetwork.views.Clear();
        PhotonNetwork.nextViewId = 1;
        PhotonNetwork.connected = PhotonNetwork.inLobby = false;
        PhotonNetwork.room = null;
        PhotonNetwork.pendingDisconnect = null;
        PhotonNetwork.LocalPlayer = new Player(1);
        SentRpcs.Clear();
    }

    public static Room AddRoom(string name, int playerCount, int maxPlayers, Hashtable props)
    {
        PhotonNetwork.rooms.RemoveAll(r => r.Name == name);
        Room added = new Room { Name = name, PlayerCount = playerCount, MaxPlayers = maxPlayers };
        if (props != null) foreach (var p in props) added.CustomProperties[p.Key] = p.Value;
        added.LobbyProps = added.CustomProperties.Keys.ToArray();
        PhotonNetwork.rooms.Add(added);
        PhotonNetwork.ListRooms(added.ListEntry());
        return added;
    }

    public static void RemoveRoom(string name)
    {
        Room removed = PhotonNetwork.FindRoom(name);
        if (removed == null) return;
        PhotonNetwork.rooms.Remove(removed);
        RoomInfo gone = removed.ListEntry();
        gone.RemovedFromList = true;
        PhotonNetwork.ListRooms(gone);
    }

    public static GameObject Instantiate(string prefabPath, Vector3 position, Quaternion rotation, Player owner)
        => PhotonNetwork.Spawn(prefabPath, position, rotation, owner);

    private static void Dispatch()
    {
        int now = Time.frameCount;
        var due = PhotonNetwork.calls.Where(c => c.Frame < now).ToList();
        PhotonNetwork.calls.RemoveAll(c => c.Frame < now);
        foreach (var c in due)
        {
            if (c.Call == PhotonNetwork.pendingDisconnect) PhotonNetwork.pendingDisconnect = null;
            foreach (MonoBehaviourPunCallbacks target in PhotonNetwork.targets.ToArray())
                if (target != null && target.isActiveAndEnabled)
                    try { c.Call(target); } catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}
