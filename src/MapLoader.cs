using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Photon.Pun;
using Photon.Realtime;

public class MapLoader : MonoBehaviour
{
    public static MapLoader Instance;

    // Room property keys, read back by ServerListLoader
    public const string MapKey = "map";
    public const string VersionKey = "version";
    public const string RankKey = "rank";
    public const string PvpKey = "pvp";

    public MapClass[] Maps;
    // Indexed by scene build index
    public Sprite[] MapIconsForServer;
    public string CurrentServerName;

    // Set by the map menu for a hosted room
    public int MinRank;
    public bool PVP;

    [SerializeField] Transform MapListParent;
    [SerializeField] GameObject MapSlotPrefab;
    [SerializeField] TMP_Text MapNameText;
    [SerializeField] Image MapImage;

    MapClass SelectedMap;

    private void Awake()
    {
        Instance = this;
    }

    public void LoadMapList()
    {
        for (var counter = 0; counter < MapListParent.childCount; counter++)
        {
            Destroy(MapListParent.GetChild(counter).gameObject);
        }

        for (var counter = 0; counter < Maps.Length; counter++)
        {
            GameObject Slot = Instantiate(MapSlotPrefab);
            Slot.transform.SetParent(MapListParent);
            Slot.transform.localScale = Vector3.one;

            Slot.GetComponent<MapSlot>().Set(Maps[counter]);
        }
    }

    /// <summary>
    /// Selects the map whose scene is SceneIndex; with no such map nothing is selected.
    /// </summary>
    public void SetMap(int SceneIndex)
    {
        SelectedMap = null;
        foreach (MapClass Map in Maps)
        {
            if (Map.SceneCount == SceneIndex) { SelectedMap = Map; break; }
        }
        if (SelectedMap == null) { return; }

        MapNameText.text = SelectedMap.MapName;
        MapImage.sprite = SelectedMap.MapImage;
    }

    public void QuickStart(bool Host)
    {
        if (SelectedMap == null) { return; }
        int SceneIndex = SelectedMap.SceneCount;

        LoadingScreenManager.Instance.SpawnLoading();
        SceneManager.LoadScene(SceneIndex);

        if (Host)
        {
            RoomOptions Options = new RoomOptions
            {
                MaxPlayers = 16,
                IsVisible = true,
                CustomRoomProperties = new ExitGames.Client.Photon.Hashtable
                {
                    { MapKey, SceneIndex },
                    { VersionKey, Application.version },
                    { RankKey, MinRank },
                    { PvpKey, PVP }
                },
                CustomRoomPropertiesForLobby = new[] { MapKey, VersionKey, RankKey, PvpKey }
            };
            PhotonNetwork.CreateRoom(PlayerSaveFile.Instance.PlayerData.Username, Options);
        }
        else
        {
            PhotonNetwork.JoinRoom(CurrentServerName);
        }
    }
}
