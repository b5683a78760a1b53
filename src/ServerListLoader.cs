using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class ServerListLoader : MonoBehaviourPunCallbacks
{
    [SerializeField] Transform ServerListParent;
    [SerializeField] GameObject ServerSlotPrefab;

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        for (var counter = 0; counter < ServerListParent.childCount; counter++)
        {
            Destroy(ServerListParent.GetChild(counter).gameObject);
        }

        foreach (RoomInfo Room in roomList)
        {
            if (Room.RemovedFromList) { continue; }

            GameObject Slot = Instantiate(ServerSlotPrefab);
            Slot.transform.SetParent(ServerListParent);
            Slot.transform.localScale = Vector3.one;

            Slot.GetComponent<ServerSlot>().Setup(
                GetProperty(Room, MapLoader.MapKey, -1),
                Room.PlayerCount,
                Room.MaxPlayers,
                Room.Name,
                GetProperty<string>(Room, MapLoader.VersionKey, null),
                GetProperty(Room, MapLoader.RankKey, 0),
                GetProperty(Room, MapLoader.PvpKey, false));
        }
    }

    // A room made by another client may lack a property or hold another type
    static T GetProperty<T>(RoomInfo Room, string Key, T Default)
    {
        if (Room.CustomProperties != null && Room.CustomProperties.ContainsKey(Key) && Room.CustomProperties[Key] is T Value)
        {
            return Value;
        }
        return Default;
    }
}
