/*
 * Drives the map scene as a user would: hosting, the server list, movement, views, cosmetics,
 * health, weapons and chat. Results are checked through private fields, the scene build index and
 * the RPCs the Photon host records. Each test starts with Online or Host, which write a profile
 * before the title loads. Input goes through EngineHost axes and keys, followed by Frames or
 * Seconds so the scripts' Update calls run before the asserts. Seconds steps 60 frames per second
 * plus one.
 */
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// The tests expect index 0 for the title and 2 for the map they host or join.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// The list is read again on every call, so counts include all RPCs sent since the test began.
    /// </summary>
    static PhotonHost.SentRpc[] Sent(string method) => PhotonHost.SentRpcs.Where(r => r.Method == method).ToArray();
    /// <summary>
    /// One frame after the press lets an Update see the key.
    /// </summary>
    static void Key(KeyCode k) { EngineHost.Press(k); Frames(1); }
    /// <summary>
    /// Compares by distance with a tolerance of 0.05; on failure the message shows both vectors.
    /// </summary>
    static void Near(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 0.05f, e + " != " + a);
    /// <summary>
    /// Exact equality with one of the two spawn points, so the position must not drift at all.
    /// </summary>
    static void AtSpawn(GameObject p) => Assert.Contains(p.transform.position, new[] { new Vector3(0, 1, 0), new Vector3(10, 1, 0) });
    static void Die() => PlayerHealth.Instance.Damage(PlayerHealth.Instance.MaxHealth, 0, false);
    /// <summary>
    /// A second networked player owned by actor 2; Weapons expects its shots and noise RPCs to
    /// target that actor.
    /// </summary>
    static GameObject Other(Vector3 at) => PhotonHost.Instantiate("Player/Player", at, Quaternion.identity, new Player(2, "Other"));
    /// <summary>
    /// Matches by prefix, since the failure popups append a cause after the colon.
    /// </summary>
    static bool Shown(string m) => Object.FindObjectsOfType<Popup>().Any(p => Text(p, "MessageText").StartsWith(m));
    /// <summary>
    /// First throws if no slot shows that name, which fails the test.
    /// </summary>
    static ServerSlot Slot(string n) => Object.FindObjectsOfType<ServerSlot>().First(s => Text(s, "ServerName") == n);
    /// <summary>
    /// Every room holds 3 players and is a PvP room on map 2; the version and rank arguments feed
    /// the join checks in ServerListFails.
    /// </summary>
    static void Room(string n, int max, string v, int rank) =>
        PhotonHost.AddRoom(n, 3, max, new Hashtable { { "map", 2 }, { "version", v }, { "rank", rank }, { "pvp", true } });
    /// <summary>
    /// Checks both the text and the slider; the casts truncate, so a fractional value such as 74.9
    /// reads as 74.
    /// </summary>
    static void Hud(int h, int max)
    {
        Assert.Equal($"Health: {h}/{max}", Text(VisualStatsUpdates.Instance, "HealthText"));
        var bar = Field<UnityEngine.UI.Slider>(VisualStatsUpdates.Instance, "HealthBar");
        Assert.Equal((h, max), ((int)bar.value, (int)bar.maxValue));
    }

    // Job 12: host
    [Fact]
    public void Hosting()
    {
        Online();
        TitleController.Instance.OpenMapMenu();
        // The map list is filled when the menu opens, so a frame passes before slot 0 is read.
        Frames(1);
        Field<Transform>(MapLoader.Instance, "MapListParent").GetChild(0).GetComponent<MapSlot>().OnPointerClick(null);
        MapLoader.Instance.QuickStart(true);
        // The loading screen is up as soon as QuickStart runs, before any frame passes.
        Assert.True(Loading);
        Frames(1);
        Assert.Equal(2, Scene);
        // Two more frames let the room be created and the player spawn.
        Frames(2);
        Room r = PhotonNetwork.CurrentRoom;
        // The room takes the profile's name, "Tester" from SaveProfile, and allows 16 players.
        Assert.Equal(("Tester", 16), (r.Name, r.MaxPlayers));
        Assert.Equal(new object[] { 2, "1.0", 0, false }, new[] { "map", "version", "rank", "pvp" }.Select(k => r.CustomProperties[k]));
        AtSpawn(PlayerHealth.Instance.gameObject);
        Assert.True(Field<GameObject>(MainUiController.Instance, "MainUI").activeSelf);
        Assert.False(Field<GameObject>(ServerMainManager.Instance, "WorldCam").activeSelf);
        Assert.False(Loading);
    }

    // Job 13: server list
    [Fact]
    public void ServerList()
    {
        // These two rooms exist before the title connects; "New" is added only after the list is
        // open, to check that the list refreshes.
        Room("Fun", 10, "1.0", 0);
        Room("Gone", 10, "1.0", 0);
        Online();
        TitleController.Instance.OpenServers();
        Room("New", 10, "1.0", 0);
        Frames(2);
        // Sorted, so the check does not depend on the order FindObjectsOfType returns.
        string[] Names() => Object.FindObjectsOfType<ServerSlot>().Select(s => Text(s, "ServerName")).OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "Fun", "Gone", "New" }, Names());
        PhotonHost.RemoveRoom("Gone");
        Frames(2);
        Assert.Equal(new[] { "Fun", "New" }, Names());
        ServerSlot s = Slot("Fun");
        // "3/10" comes from the 3 players the Room helper gives each room.
        Assert.Equal(("3/10", "1.0"), (Text(s, "PlayerCount"), Text(s, "GameVersion")));
        Assert.Equal(MapLoader.Instance.MapIconsForServer[2], Field<UnityEngine.UI.Image>(s, "MapIcon").sprite);
        Assert.Equal(GameHost.RankSprites[0], Field<UnityEngine.UI.Image>(s, "RankIcon").sprite);
        Assert.True(Field<GameObject>(s, "PVPtext").activeSelf);
        s.OnPointerClick(null);
        Frames(3);
        // Joining makes 4: the room's 3 players plus the local one.
        Assert.Equal(("Fun", 4), (PhotonNetwork.CurrentRoom.Name, PhotonNetwork.CurrentRoom.PlayerCount));
        AtSpawn(PlayerHealth.Instance.gameObject);
        // Losing the connection in a room brings the user back to the title with a disconnect
        // popup.
        PhotonNetwork.Disconnect();
        Frames(2);
        Assert.Equal(0, Scene);
        Assert.True(Shown("Disconnected: "));
    }

    // Job 13: server list failures
    [Fact]
    public void ServerListFails()
    {
        Online();
        TitleController.Instance.OpenServers();
        // Each room breaks one join rule: rank 1, 17 players (one more than the 16 a hosted room
        // gets) and version "0.9" against "1.0".
        Room("Rank", 10, "1.0", 1);
        Room("Big", 17, "1.0", 0);
        Room("Old", 10, "0.9", 0);
        Room("Gone", 10, "1.0", 0);
        Frames(2);
        foreach (var (n, m) in new[] { ("Rank", "Your rank is too low!"), ("Big", "Max player count seems abnormal."), ("Old", "Your version does not match the room version!") })
        {
            Slot(n).OnPointerClick(null);
            Frames(3);
            Assert.Equal(m, PopupText);
            Assert.False(PhotonNetwork.InRoom);
            Assert.Equal(0, Scene);
        }
        // The slot is fetched before the room is removed, so the click targets a room the server
        // no longer lists and the join fails.
        ServerSlot gone = Slot("Gone");
        PhotonHost.RemoveRoom("Gone");
        gone.OnPointerClick(null);
        Frames(3);
        Assert.Equal(0, Scene);
        Assert.True(Shown("Joining room failed: "));
        // Clears the failure popups and confirms the title is still connected.
        OkayAll();
        // A room already named "Tester", the name hosting uses, makes room creation fail.
        PhotonHost.AddRoom("Tester", 1, 16, null);
        MapLoader.Instance.SetMap(2);
        MapLoader.Instance.QuickStart(true);
        Frames(3);
        Assert.Equal(0, Scene);
        Assert.True(Shown("Creating room failed: "));
    }

    // Job 14: movement and look
    [Fact]
    public void MoveAndLook()
    {
        // Sensitivity 4.5 with both mouse axes at 2 for 60 frames turns the body 90° around y and
        // tilts the look 30°. That tilt equals the MaxClamp Perspective expects in the starting
        // third-person view.
        GameObject p = Host(d => d.Sensitivity = 4.5f), o = Other(new Vector3(5, 1, 5));
        Vector3 a = p.transform.position;
        // A second passes before any input so the spawned player has settled.
        Seconds(1);
        EngineHost.SetAxis("Mouse X", 2);
        EngineHost.SetAxis("Mouse Y", 2);
        Frames(60);
        Near(new Vector3(0, 90, 0), p.transform.eulerAngles);
        Near(new Vector3(30, 0, 0), Field<Transform>(p.GetComponent<PlayerLook>(), "BodyMovement").localEulerAngles);
        EngineHost.SetAxis("Mouse X", 0);
        EngineHost.SetAxis("Mouse Y", 0);
        EngineHost.SetAxis("Vertical", 1);
        Frames(60);
        // After the 90° turn, forward is +x, and 60 frames of full Vertical input move the player
        // 6 units.
        Near(a + new Vector3(6, 0, 0), p.transform.position);
        EngineHost.SetAxis("Vertical", 0);
        EngineHost.Hold(KeyCode.Space);
        Frames(15);
        Assert.True(p.transform.position.y > a.y + 0.5f);
        // The other player must stay where it was spawned and unrotated: local input moves only
        // the local player.
        Near(new Vector3(5, 1, 5), o.transform.position);
        Assert.Equal(Quaternion.identity, o.transform.rotation);
    }

    // Job 15: perspective
    [Fact]
    public void Perspective()
    {
        Host();
        // Checks one view: the active camera, the pitch clamp, the shadow mode of every renderer
        // hidden in first person, and CamCondition.
        void View(string cam, int clamp, ShadowCastingMode m, bool cond)
        {
            Assert.Equal(cam, Camera.main.gameObject.name);
            Assert.Equal(clamp, PlayerLook.Instance.MaxClamp);
            Assert.All(PlayerPerspective.Instance.ObjectsToHide, r => Assert.Equal(m, r.shadowCastingMode));
            Assert.All(PlayerPerspective.Instance.SkinnedObjectsToHide, r => Assert.Equal(m, r.shadowCastingMode));
            Assert.Equal(cond, PlayerGunManager.Instance.CamCondition);
        }
        // P cycles third person, front third person, first person, then back; only first person
        // widens the clamp to 65 and leaves the hidden parts casting shadows only.
        View("ThirdPersonCam", 30, ShadowCastingMode.On, true);
        Key(KeyCode.P);
        View("ThirdPersonFrontCam", 30, ShadowCastingMode.On, false);
        Key(KeyCode.P);
        View("FirstPerson", 65, ShadowCastingMode.ShadowsOnly, true);
        Key(KeyCode.P);
        View("ThirdPersonCam", 30, ShadowCastingMode.On, true);
        Key(KeyCode.P);
        Die();
        // The press just before death has not changed the view yet; the front camera appears only
        // after the three-second wait.
        Assert.Equal("ThirdPersonCam", Camera.main.gameObject.name);
        Seconds(3);
        View("ThirdPersonFrontCam", 30, ShadowCastingMode.On, false);
        Key(KeyCode.P);
        View("FirstPerson", 65, ShadowCastingMode.ShadowsOnly, true);
    }

    // Job 16: cosmetics worn
    [Fact]
    public void Cosmetics()
    {
        // Mask 1 and back gear 2 appear as Goggles and Jetpack; the empty hat and beak slots get
        // NoHat and NoBeak pieces.
        Host(d => { d.FaceMask = new VanityPart { ID = 1 }; d.BackGear = new VanityPart { ID = 2 }; });
        foreach (var (parent, piece) in new[] { ("HatParent", "NoHat"), ("MaskParent", "Goggles"), ("BackGearParent", "Jetpack"), ("BeakParent", "NoBeak") })
        {
            Transform t = Field<Transform>(PlayerVanityManagement.Instance, parent).GetChild(0);
            Assert.Equal(piece + "(Clone)", t.name);
            // Each worn piece's renderer must join the list Perspective hides in first person.
            Assert.Contains(t.GetComponentInChildren<MeshRenderer>(), PlayerPerspective.Instance.ObjectsToHide);
        }
        Assert.Equal(7, PlayerMovement.Instance.WalkSpeed);
        // 105 matches the "MAX HP: 105" that CosmeticLoadout shows with the goggles alone.
        Hud(105, 105);
    }

    // Job 17: health
    [Fact]
    public void Health()
    {
        GameObject p = Host(), crate = PhotonNetwork.Instantiate("Objects/Crate", p.transform.position + new Vector3(0, 0.5f, 3), Quaternion.identity);
        var held = crate.GetComponent<GrabbableObject>();
        var cc = p.GetComponent<CharacterController>();
        Hud(100, 100);
        // G grabs the crate placed 3 units ahead of the player.
        Key(KeyCode.G);
        Assert.True(held.Grabbed);
        // Moves the player to exactly (20, 1, 0); after 10 frames health has dropped by 25.
        cc.Move(new Vector3(20, 1, 0) - p.transform.position);
        Frames(10);
        Hud(75, 100);
        // The stub Move raises OnTriggerEnter only for triggers not touched at the previous Move,
        // so each step away and back counts as a new entry. Three entries of 25 take the remaining
        // 75, leaving 0.
        for (int i = 0; i < 3; i++) { cc.Move(Vector3.left * 5); cc.Move(Vector3.right * 5); }
        Hud(0, 100);
        Assert.True(PlayerHealth.Instance.Dead);
        // Dying drops the held crate.
        Assert.False(held.Grabbed);
        // After 3 seconds the player respawns at a spawn point with full health.
        Seconds(3);
        Assert.False(PlayerHealth.Instance.Dead);
        AtSpawn(p);
        Hud(100, 100);
    }

    // Job 18: weapons
    [Fact]
    public void Weapons()
    {
        // Gun 0 is the Pistol and gun 2 the Sniper, the names the later asserts expect.
        GameObject p = Host(d => d.EquippedWeapons = new() { new OwnedGun(), new OwnedGun { GunID = 2 } });
        // The other player stands 5 units ahead on z, so the pistol shots hit actor 2.
        Other(p.transform.position + new Vector3(0, 0, 5));
        var g = GunGameplayEquipping.Instance;
        void Gun(string name, string ammo) => Assert.Equal((name, ammo), (Text(g, "GunNameText"), Text(g, "BulletText")));
        Seconds(0.5f);
        // C cycles through the equipped guns and then no weapon.
        Key(KeyCode.C);
        Gun("Pistol", "12/12");
        Assert.Equal(GunsData.Instance.GunSprites[0], Field<UnityEngine.UI.Image>(g, "WeaponIcon").sprite);
        Key(KeyCode.Mouse0);
        Gun("Pistol", "11/12");
        Assert.True(Field<Transform>(PlayerGunManager.Instance, "GunParent").GetComponentInChildren<AudioSource>().isPlaying);
        Assert.Contains(Sent("NetworkedNoise"), r => (r.Target as Player)?.ActorNumber == 2);
        var hit = Assert.Single(Sent("TakeDamage"));
        // 20 damage matches the pistol's "DMG: 20" in the shop test.
        Assert.Equal((2, 20), ((hit.Target as Player).ActorNumber, (int)hit.Args[0]));
        // 11 rounds remain, so 11 more hits follow; the twelfth click on an empty magazine adds
        // none, which makes 12 in total.
        for (int i = 0; i < 12; i++) Key(KeyCode.Mouse0);
        Gun("Pistol", "0/12");
        Assert.Equal(12, Sent("TakeDamage").Length);
        Key(KeyCode.R);
        Gun("Pistol", "12/12");
        Key(KeyCode.C);
        Gun("Sniper", "5/5");
        Key(KeyCode.C);
        Gun("No Weapon", "");
        Assert.Equal(GunsData.Instance.NoWeaponSprite, Field<UnityEngine.UI.Image>(g, "WeaponIcon").sprite);
        // Firing with no weapon sends no damage.
        Key(KeyCode.Mouse0);
        Assert.Equal(12, Sent("TakeDamage").Length);
        Die();
        // After death, C gives no weapon.
        Key(KeyCode.C);
        Gun("No Weapon", "");
        Assert.False(PlayerGunManager.Instance.HoldingWeapon);
    }

    // Job 19: chat
    [Fact]
    public void Chat()
    {
        Host();
        ChatSystem c = ChatSystem.Instance;
        Transform list = Field<Transform>(c, "ChatParent");
        // Fills the box, sends, and steps a frame so the line is built.
        void Say(string t) { c.ChatBox.text = t; c.SendChatMessage(); Frames(1); }
        // Sent right after hosting; once ten seconds have passed, neither this message nor the
        // empty one has left a line.
        Say("Early");
        Seconds(2);
        Assert.Contains(Sent("GlobalChatMessage"), r => (string)r.Args[0] == "Tester has joined!");
        Seconds(8);
        Say("");
        Assert.Equal(0, list.childCount);
        Say("Hello");
        ChatMessage m = list.GetChild(0).GetComponent<ChatMessage>();
        // The user ID 4242 and name come from SaveProfile.
        Assert.Equal(("Tester(4242):", "Hello"), (Text(m, "Text"), Text(m, "Message")));
        Assert.True(c.GetComponent<AudioSource>().isPlaying);
        Assert.Contains("Tester(4242): Hello", ChatLogMenu.Instance.RecentChats);
        Assert.Contains(Sent("GlobalChatMessage"), r => (string)r.Args[0] == "Hello" && (string)r.Target == "All");
        // A second message straight after the first still leaves one line in the list.
        Say("Again");
        Assert.Equal(1, list.childCount);
        Seconds(3);
        // 46 characters is refused as too long, and the box is emptied.
        Say(new string('a', 46));
        Assert.Equal("Message is too long!", PopupText);
        Popup.Instance.Okay();
        Assert.Equal("", c.ChatBox.text);
        Assert.Equal(1, list.childCount);
        // Quitting tells the room that Tester left.
        PauseMenu.Instance.Quit();
        Assert.Contains(Sent("GlobalChatMessage"), r => (string)r.Args[0] == "Tester left");
    }
}
