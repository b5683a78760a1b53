/*
 * Drives the game scene's connection lifecycle. Until a room is joined, a world camera is shown
 * and the main UI is hidden. On joining, the camera is switched off, the UI is shown, a networked
 * player is spawned and moved to a random spawn spot, and the loading screen is removed. A
 * disconnect, a failed join or a failed room creation returns to scene 0 with a popup naming the
 * cause.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class ServerMainManager : MonoBehaviourPunCallbacks
{
    public static ServerMainManager Instance;
    [SerializeField] Transform[] RegularSpawnSpots;
    [SerializeField] GameObject WorldCam;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        WorldCam.SetActive(true);
        MainUiController.Instance.SetMainUi(false);
    }
    public override void OnJoinedRoom()
    {
        WorldCam.SetActive(false);
        MainUiController.Instance.SetMainUi(true);
        // The player is spawned at the origin and then moved, so SetRespawnPoint decides the real
        // starting position.
        GameObject Clone = PhotonNetwork.Instantiate("Player/Player", Vector3.zero, Quaternion.identity);
        SetRespawnPoint(Clone);
        LoadingScreenManager.Instance.DestroyLoading();
    }
    public override void OnDisconnected(DisconnectCause cause)
    {
        base.OnDisconnected(cause);
        PopupManager.Instance.MakePopup("Disconnected: " + cause.ToString(), false);
        SceneManager.LoadScene(0);
    }
    public void SetRespawnPoint(GameObject Object)
    {
        // The CharacterController is disabled while teleporting, because an enabled controller can
        // override a direct change to transform.position.
        var cc = Object.GetComponent<CharacterController>();
        cc.enabled = false;
        // Random.Range with ints excludes the maximum, so with 3 spots the index is 0, 1 or 2.
        Object.transform.position = RegularSpawnSpots[Random.Range(0, RegularSpawnSpots.Length)].position;
        cc.enabled = true;
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        // Room failures disconnect before reloading scene 0, so the menu scene starts without a
        // live connection.
        PhotonNetwork.Disconnect();
        LoadingScreenManager.Instance.DestroyLoading();
        SceneManager.LoadScene(0);
        PopupManager.Instance.MakePopup("Joining room failed: " + message, false);
    }
    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        PhotonNetwork.Disconnect();
        LoadingScreenManager.Instance.DestroyLoading();
        SceneManager.LoadScene(0);
        PopupManager.Instance.MakePopup("Creating room failed: " + message, false);
    }

}
