/*
 * Connects to Photon from the title screen, but only once a save exists, and blocks IDs that the
 * ban check reports. It shows a loading screen while connecting. Once connected to the master
 * server it joins the lobby, and joining the lobby opens the title menu. A disconnect shows a
 * popup that offers to retry or to quit.
 */
using Photon.Pun;
using UnityEngine;

public class TitleServerSetup : MonoBehaviourPunCallbacks
{
    public static TitleServerSetup instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Players without a created save do not connect here; TryConnect is public, so it can be
        // called later.
        if (PlayerSaveFile.Instance.PlayerData.Created)
        {
            TryConnect();
        }
    }

    public void TryConnect()
    {
        // A banned ID never connects; it sees two popups one after the other, and the second
        // popup's OK quits.
        if (!CheckBanned.Instance.GetContained())
        {
            PhotonNetwork.ConnectUsingSettings();
            LoadingScreenManager.Instance.SpawnLoading();
        }
        else
        {
            PopupManager.Instance.MakePopup("It seems your ID was banned from the game. Contact us at the official discord if you think something is wrong", false);
            // OnOkay is set on Popup.Instance after MakePopup returns, so it applies to the popup
            // just made.
            Popup.Instance.OnOkay = () =>
            {
                PopupManager.Instance.MakePopup("You can find a link around the YouTube channel: Ixroza", false);
                Popup.Instance.OnOkay = () =>
                {
                    Application.Quit();
                };
            };
        }
    }

    public override void OnConnectedToMaster()
    {
        PopupManager.Instance.MakePopup("Server join successful", false);
        // The loading screen stays until the player dismisses this popup.
        Popup.Instance.OnOkay = LoadingScreenManager.Instance.DestroyLoading;
        PhotonNetwork.JoinLobby();
    }
    public override void OnDisconnected(Photon.Realtime.DisconnectCause cause)
    {
        LoadingScreenManager.Instance.DestroyLoading();
        PopupManager.Instance.MakePopup("Disconnected: " + cause.ToString(), true);
        // OK calls TryConnect again, which runs the ban check again and shows a new loading
        // screen.
        Popup.Instance.OnOkay = TryConnect;
        Popup.Instance.OnCancel = () =>
        {
            Application.Quit();
            Debug.Log("Quit");
        };
    }
    public override void OnJoinedLobby()
    {
        TitleController.Instance.OpenTitleMenu();
    }
}
