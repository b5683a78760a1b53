/*
 * One entry in the room browser. Setup caches the room's map, name, version, player cap and
 * minimum rank, and fills the texts and icons. IsInRange guards the icon lookups, so an unknown
 * map or rank index leaves that icon unchanged. A click checks the cached values against the
 * player and this client, then hands the map and server name to MapLoader and starts.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ServerSlot : MonoBehaviour, IPointerClickHandler
{
    private int CachedMap;
    private string CacheServerName;
    private string GameVersionCache;
    private int CachedMaxPlayers;
    private int CachedMinRank;


    [SerializeField] TMP_Text ServerName;
    [SerializeField] TMP_Text PlayerCount;
    [SerializeField] TMP_Text GameVersion;
    [SerializeField] Image MapIcon;
    [SerializeField] Image RankIcon;
    
    [SerializeField] GameObject PVPtext;
 
    public void OnPointerClick(PointerEventData eventData)
    {
        // The checks run in this order: rank, player cap, version. The first one that fails shows
        // its popup and stops the join.
        if(PlayerSaveFile.Instance.PlayerData.Rank < CachedMinRank)
        {
            PopupManager.Instance.MakePopup("Your rank is too low!", false);
            return;
        }
        // Rooms advertising more than 16 players are refused, so a cap of 16 passes and 17 does
        // not.
        if(CachedMaxPlayers > 16)
        {
            PopupManager.Instance.MakePopup("Max player count seems abnormal.", false);
            return;
        }

        // Exact string comparison with this build's Application.version; any difference blocks the
        // join.
        if(Application.version != GameVersionCache)
        {
            PopupManager.Instance.MakePopup("Your version does not match the room version!", false);
            return;
        }

        // The server name is set before SetMap and QuickStart, so MapLoader already has it when
        // starting.
        MapLoader.Instance.CurrentServerName = CacheServerName;
        MapLoader.Instance.SetMap(CachedMap);
        MapLoader.Instance.QuickStart(false);
    }

    public void Setup(int MapID, int PlayerCount, int MaxPlayer, string Servername, string GameVersion, int MinRank, bool PVP)
    {
        PVPtext.SetActive(PVP);
        CachedMinRank = MinRank;
        this.CachedMap = MapID;
        this.CacheServerName = Servername;
        this.GameVersionCache = GameVersion;
        this.CachedMaxPlayers = MaxPlayer;
        if (IsInRange(MapLoader.Instance.MapIconsForServer, MapID))
        {
            MapIcon.sprite = MapLoader.Instance.MapIconsForServer[MapID];
        }
        ServerName.text = Servername;
        this.GameVersion.text = GameVersion;

        // Shown as current/max, for example 3/16.
        this.PlayerCount.text = PlayerCount.ToString() + "/" + MaxPlayer.ToString();

        if (IsInRange(RankAssets.Instance.Ranks, MinRank))
        {
            RankIcon.sprite = RankAssets.Instance.Ranks[MinRank].RankIcon;
        }

    }

    /// <summary>
    /// True only for a non-null list and an index from 0 to Count - 1. For a list of 4, index 4 or
    /// -1 gives false.
    /// </summary>
    private static bool IsInRange<T>(IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }
}
