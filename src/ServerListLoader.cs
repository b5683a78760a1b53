/*
 * Shows Photon's room list. Each update is merged into Rooms by name, and removed rooms are
 * dropped; then all old slots are destroyed and one ServerSlot is built for each known room.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class ServerListLoader : MonoBehaviourPunCallbacks
{
    [SerializeField] Transform ServerListParent;
    [SerializeField] GameObject ServerSlotPrefab;

    // An update holds only the rooms that changed, so the list is kept by name between updates.
    readonly Dictionary<string, RoomInfo> Rooms = new Dictionary<string, RoomInfo>();

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach (RoomInfo Room in roomList)
        {
            if (Room.RemovedFromList) { Rooms.Remove(Room.Name); }
            else { Rooms[Room.Name] = Room; }
        }

        // Unity destroys the children only after the frame, so childCount and the indexes stay
        // fixed and every old slot goes.
        for (var counter = 0; counter < ServerListParent.childCount; counter++)
        {
            Destroy(ServerListParent.GetChild(counter).gameObject);
        }

        foreach (RoomInfo Room in Rooms.Values)
        {
            GameObject Slot = Instantiate(ServerSlotPrefab);
            Slot.transform.SetParent(ServerListParent);
            Slot.transform.localScale = Vector3.one;

            // Each room must carry all four MapLoader entries with these types; a missing entry
            // reads as null and the cast throws.
            Slot.GetComponent<ServerSlot>().Setup((int)Room.CustomProperties[MapLoader.MapKey], Room.PlayerCount, Room.MaxPlayers, Room.Name,
                (string)Room.CustomProperties[MapLoader.VersionKey], (int)Room.CustomProperties[MapLoader.RankKey], (bool)Room.CustomProperties[MapLoader.PvpKey]);
        }
    }
}
