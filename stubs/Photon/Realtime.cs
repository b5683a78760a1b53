// Stand-in for Photon Realtime and ExitGames (used by PUN 2): players, rooms, room options and Photon's Hashtable.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon.Realtime
{
    public enum DisconnectCause { None, DisconnectByClientLogic }

    public class Player
    {
        public Player(int actorNumber, string nickName = "")
        {
            ActorNumber = actorNumber;
            NickName = nickName;
        }

        public int ActorNumber { get; }
        public string NickName { get; set; }
        public bool IsLocal => ReferenceEquals(this, Pun.PhotonNetwork.LocalPlayer);
    }

    public class RoomInfo
    {
        public bool RemovedFromList;
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public bool IsVisible { get; internal set; } = true;
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    }

    public class Room : RoomInfo
    {
        internal object[] LobbyProps = new object[0];

        internal RoomInfo ListEntry()
        {
            RoomInfo info = new RoomInfo { Name = Name, PlayerCount = PlayerCount, MaxPlayers = MaxPlayers, IsVisible = IsVisible };
            foreach (var p in CustomProperties.Where(p => LobbyProps.Contains(p.Key))) info.CustomProperties[p.Key] = p.Value;
            return info;
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }
}
