// Stands in for Photon PUN classic: an in-process room service for this one client.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView view;
        public PhotonView photonView { get { if (!view) view = GetComponent<PhotonView>(); return view; } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }     // never fires: one client
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { } // never fires: one client
    }
}

namespace ExitGames.Client.Photon { internal class ExitGamesStandIn { } }

// Host-side switches and state of the stand-in service.
public static class PhotonStandIn
{
    // When set, connecting fails with this cause (null: connecting succeeds).
    public static DisconnectCause? FailConnection;
    internal static int generation, nextViewId = 1001;
    internal static bool connecting, connected, inLobby;
    internal static Room room;
    internal static PhotonPlayer player = new PhotonPlayer();
    internal static readonly List<GameObject> spawned = new List<GameObject>();
    internal static readonly Dictionary<int, object[]> data = new Dictionary<int, object[]>();   // instantiation data by view id

    // Clears all state (tests).
    public static void Reset()
    {
        FailConnection = null;
        generation++;
        nextViewId = 1001;
        connecting = connected = inLobby = false;
        room = null;
        player = new PhotonPlayer();
        spawned.Clear();
        data.Clear();
        PhotonNetwork.PhotonServerSettings = new ServerSettings();
    }

    // Seconds (real time) a server round trip takes; connecting takes four.
    const float Latency = 0.5f;

    // After the given round trips (0: the next frame): apply, then the callback on every active PunBehaviour.
    internal static void Later(Action apply, Action<Photon.PunBehaviour> callback, int trips = 1)
    {
        int gen = generation;
        float due = Time.unscaledTime + Latency * trips;
        StandInRunner.Tick(() =>
        {
            if (gen != generation) return false;
            if (Time.unscaledTime <= due) return true;
            if (apply != null) apply();
            if (callback != null)
                foreach (Photon.PunBehaviour b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) callback(b);
            return false;
        });
    }
}

public static class PhotonNetwork
{
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static PhotonPlayer player { get { return PhotonStandIn.player; } }
    public static Room room { get { return PhotonStandIn.room; } }
    public static bool connecting { get { return PhotonStandIn.connecting; } }
    public static bool connectedAndReady { get { return PhotonStandIn.connected; } }
    public static bool insideLobby { get { return PhotonStandIn.inLobby; } }
    public static bool isMasterClient { get { return room != null; } }
    public static PhotonPlayer[] playerList { get { return room != null ? new[] { player } : new PhotonPlayer[0]; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connecting || connectedAndReady) return false;
        PhotonStandIn.connecting = true;
        DisconnectCause? fail = PhotonStandIn.FailConnection;
        // The gameVersion and the AppID in PhotonServerSettings are ignored here, though PUN sends
        // both to the server. Success or failure comes only from PhotonStandIn.FailConnection,
        // read when this call is made.
        PhotonStandIn.Later(() => { PhotonStandIn.connecting = false; PhotonStandIn.connected = fail == null; },
            b => { if (fail == null) b.OnConnectedToMaster(); else b.OnFailedToConnectToPhoton(fail.Value); }, 4);
        return true;
    }

    public static bool JoinLobby()
    {
        if (!connectedAndReady) return false;
        PhotonStandIn.Later(() => PhotonStandIn.inLobby = true, b => b.OnJoinedLobby());
        return true;
    }

    // No other client ever opens a room, so a random join always fails.
    public static bool JoinRandomRoom()
    {
        if (!connectedAndReady || room != null) return false;
        PhotonStandIn.Later(null, b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connectedAndReady || room != null) return false;
        // A null roomOptions throws a NullReferenceException here, whereas PUN accepts null and
        // uses default room options.
        Room r = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions.MaxPlayers);
        PhotonStandIn.Later(() => { PhotonStandIn.inLobby = false; PhotonStandIn.room = r; }, b => b.OnJoinedRoom());
        return true;
    }

    // Leaving cleans up everything instantiated over the network, as PUN does.
    public static bool LeaveRoom(bool becomeInactive)
    {
        if (room == null) return false;
        PhotonStandIn.room = null;
        GameObject[] gone = PhotonStandIn.spawned.ToArray();
        PhotonStandIn.spawned.Clear();
        PhotonStandIn.Later(() => { foreach (GameObject go in gone) if (go) UnityEngine.Object.Destroy(go); }, b => b.OnLeftRoom(), 0);
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return room != null ? Spawn(prefabName, position, rotation, data, player.ID) : null;
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return isMasterClient ? Spawn(prefabName, position, rotation, data, 0) : null;
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int ownerId)
    {
        // A prefab missing from Resources, or one without a PhotonView, throws here. PUN instead
        // logs an error and returns null.
        UnityEngine.Object asset = Resources.Load(prefabName, typeof(UnityEngine.Object));
        GameObject prefab = asset is Component ? ((Component)asset).gameObject : (GameObject)asset;
        PhotonView view = prefab.GetComponent<PhotonView>();
        int id = PhotonStandIn.nextViewId++;
        PhotonStandIn.data[id] = data;
        view.Set(id, ownerId);   // so the clone's Awake already sees its id, owner and data
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        view.Set(0, 0);
        go.GetComponent<PhotonView>().Set(id, ownerId);
        PhotonStandIn.spawned.Add(go);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        PhotonStandIn.spawned.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;   // 0: a scene object, owned by the master client

    public PhotonPlayer owner { get { return ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    public object[] instantiationData { get { object[] d; return PhotonStandIn.data.TryGetValue(viewID, out d) ? d : null; } }

    internal void Set(int id, int owner) { viewID = id; ownerId = owner; }

    public void RequestOwnership()
    {
        // Ownership is always granted on the next frame. In PUN the view's ownership transfer
        // option decides, and under the default Fixed option the request is ignored.
        PhotonStandIn.Later(() => ownerId = PhotonNetwork.player.ID, null, 0);
    }

    // All* targets run here at once; Others* reach nobody (no other client).
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target.ToString().StartsWith("All") || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
            Run(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer.IsLocal) Run(methodName, parameters);
    }

    void Run(string methodName, object[] args)
    {
        args = args ?? new object[0];
        foreach (UnityEngine.MonoBehaviour c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && m.GetParameters().Length == args.Length)
                    m.Invoke(c, args);
    }

    public static PhotonView Find(int viewID)
    {
        foreach (PhotonView v in FindObjectsOfType<PhotonView>()) if (v.viewID == viewID) return v;
        return null;
    }
}

public class PhotonPlayer
{
    public int ID { get; private set; }
    public bool IsLocal { get; private set; }
    public string UserId { get; private set; }
    public string NickName { get; set; }
    internal PhotonPlayer() { ID = 1; IsLocal = true; UserId = Guid.NewGuid().ToString("N"); NickName = ""; }
}

public class Room
{
    public string Name { get; private set; }
    public int MaxPlayers { get; private set; }
    public bool IsOpen { get; set; }
    public int PlayerCount { get { return PhotonNetwork.room == this ? 1 : 0; } }
    internal Room(string name, int maxPlayers) { Name = name; MaxPlayers = maxPlayers; IsOpen = true; }
}

public class RoomOptions { public byte MaxPlayers; public bool PublishUserId; }
public class TypedLobby { public static readonly TypedLobby Default = new TypedLobby(); }
public class ServerSettings { public string AppID; }

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();
    public bool isWriting { get; private set; }
    public PhotonStream(bool write) { isWriting = write; }
    public void SendNext(object obj) { data.Enqueue(obj); }
    public object ReceiveNext() { return data.Dequeue(); }
}

public struct PhotonMessageInfo { }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum DisconnectCause
{
    DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByServerLogic,
    Exception, InvalidAuthentication, MaxCcuReached, InvalidRegion, SecurityExceptionOnConnect,
    DisconnectByClientTimeout, InternalReceiveException, AuthenticationTicketExpired
}
