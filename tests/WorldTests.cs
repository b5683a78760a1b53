/*
 * Exercises world gameplay end to end on a hosted session: creative-menu spawning and its limits,
 * grabbing, interacting, saving and reloading worlds, pausing and quitting, networking helpers,
 * and title-screen UI effects. Each test starts a session through Host(), except the UI test,
 * which loads scene 0. Tests then drive input with EngineHost key presses and advance frames or
 * seconds before asserting. Private state is read through Field<T>, and the spawn helpers place
 * objects relative to the main camera. XP earned by spawning accumulates in Profile within a test.
 */
using System.IO;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// A second player with id 2, used as a non-local owner so tests can check ownership changes
    /// and which player an RPC targets.
    /// </summary>
    readonly Player Other = new Player(2, "Other");
    static Transform Cam => Camera.main.transform;
    /// <summary>
    /// Advancing one frame after the press lets the input be processed before the caller asserts on
    /// its effect.
    /// </summary>
    static void Key(KeyCode key) { EngineHost.Press(key); Frames(1); }
    /// <summary>
    /// A null owner falls back to the local player, so most spawns are owned by the tester.
    /// </summary>
    static GameObject Spawn(string path, Vector3 at, Player owner = null) => PhotonHost.Instantiate(path, at, Quaternion.identity, owner ?? PhotonNetwork.LocalPlayer);
    /// <summary>
    /// The Grab test uses 9 units to stay out of grab detection and 4 units to come within it.
    /// </summary>
    static GameObject Ahead(string path, float distance, Player owner = null) => Spawn(path, Cam.position + Cam.forward * distance, owner);
    /// <summary>
    /// Reads the menu's private container named by parent and returns component T from its child i,
    /// so child order decides what each index means.
    /// </summary>
    static T Slot<T>(string parent, int i) => Field<Transform>(CreativeMenuManager.instance, parent).GetChild(i).GetComponent<T>();
    /// <summary>
    /// Collects the sprite name of each slot's image in child order, so an assertion also checks
    /// the order of the categories or items.
    /// </summary>
    static string[] Icons<T>(string parent, string image) where T : Component
        => Enumerable.Range(0, Field<Transform>(CreativeMenuManager.instance, parent).childCount).Select(i => Field<Image>(Slot<T>(parent, i), image).sprite.name).ToArray();

    // Job 20: creative menu
    [Fact]
    public void CreativeMenu()
    {
        Host();
        GameObject menu = Field<GameObject>(MainInputController.Instance, "SpawnMenu");
        // Tab toggles the spawn menu. The third press reopens it so the category and item checks
        // can run.
        Key(KeyCode.Tab);
        Assert.True(menu.activeSelf && MainInputController.Instance.InterfaceCovering && Cursor.visible);
        Key(KeyCode.Tab);
        Assert.False(menu.activeSelf || MainInputController.Instance.InterfaceCovering || Cursor.visible);
        Key(KeyCode.Tab);
        Assert.Equal(new[] { "Objects", "Mobs" }, Icons<CategoryBolt>("Categoryparent", "SlotIcon"));
        // Null event data is enough for the click. The item list is filled by the next frame,
        // hence the Frames(1) before reading it.
        Slot<CategoryBolt>("Categoryparent", 0).OnPointerClick(null);
        Frames(1);
        Assert.Equal(new[] { "Crate", "Radio" }, Icons<SpawnItemSlot>("SpawnablesParent", "MainImage"));
        Vector3 spot = PlayerObjectGrab.Instance.GetSpawnSpot().position;
        Slot<SpawnItemSlot>("SpawnablesParent", 0).OnPointerClick(null);
        // The spawned object lands on the spawn spot rounded per axis to whole units, for example
        // (1.4, 0.6, 3.7) becomes (1, 1, 4).
        Assert.Equal(new Vector3(Mathf.Round(spot.x), Mathf.Round(spot.y), Mathf.Round(spot.z)), Find<GrabbableObject>().transform.position);
        Assert.Equal(2, Profile.CurrentXP);
        Assert.False(menu.activeSelf || MainInputController.Instance.InterfaceCovering || Cursor.visible);
    }

    // Job 20 fails: 20 mobs, over 800 objects, a scene where it isn't usable
    [Fact]
    public void CreativeMenuLimits()
    {
        Host();
        CreativeMenuManager creative = CreativeMenuManager.instance;
        Key(KeyCode.Tab);
        Slot<CategoryBolt>("Categoryparent", 1).OnPointerClick(null);
        Frames(1);
        SpawnItemSlot chicken = Slot<SpawnItemSlot>("SpawnablesParent", 0);
        // Twenty-one clicks on the first mob. The first twenty succeed and the last is refused
        // with a popup.
        for (int i = 0; i < 21; i++) chicken.OnPointerClick(null);
        Assert.Equal("You can't have more than 20 npcs!", PopupText);
        // Counting NavMeshAgents confirms the refused click spawned nothing.
        Assert.Equal(20, Object.FindObjectsOfType<NavMeshAgent>().Length);
        Popup.Instance.Okay();
        Slot<CategoryBolt>("Categoryparent", 0).OnPointerClick(null);
        Frames(1);
        // Setting the counter past 800 triggers the object limit without spawning 800 objects.
        creative.SpawnedObjectsCount = 801;
        Slot<SpawnItemSlot>("SpawnablesParent", 0).OnPointerClick(null);
        Assert.Equal("Spawning limit reached.", PopupText);
        Popup.Instance.Okay();
        Frames(1);
        creative.SpawnedObjectsCount = 0;
        // With the scene flag off, a click is refused silently: no popup and no object.
        creative.UseableInThisScene = false;
        Slot<SpawnItemSlot>("SpawnablesParent", 0).OnPointerClick(null);
        Assert.Null(Find<Popup>());
        Assert.Null(Find<GrabbableObject>());
        // 40 XP is 2 per successful spawn times the 20 mobs. The refused mob and both refused
        // crates add nothing.
        Assert.Equal(40, Profile.CurrentXP);
    }

    // Job 21: grab, rotate, drop, snap, delete, and the drop without ownership
    [Fact]
    public void Grab()
    {
        Host();
        PlayerObjectGrab grab = PlayerObjectGrab.Instance;
        GameObject crate = Ahead("Objects/Crate", 9, Other);
        GrabbableObject held = crate.GetComponent<GrabbableObject>();
        Rigidbody body = crate.GetComponent<Rigidbody>();
        Frames(1);
        // At 9 units the crate is out of grab range. Moving it to 4 units brings it into range.
        Assert.False(grab.DetectGrabbable);
        crate.transform.position = Cam.position + Cam.forward * 4;
        Frames(1);
        Assert.True(grab.DetectGrabbable);
        Key(KeyCode.G);
        Frames(1);
        // Grabbing a crate owned by Other also takes its photon view for the local player.
        Assert.True(held.Grabbed && crate.GetPhotonView().IsMine);
        Assert.Equal(Field<Transform>(grab, "HoldingSpot").position, crate.transform.position);
        EngineHost.Scroll(new Vector2(0, 30));
        Frames(1);
        // The crate spawned with identity rotation, so a scroll of 30 must turn it to 50 degrees
        // of yaw.
        Assert.Equal(50, crate.transform.eulerAngles.y, 1);
        Key(KeyCode.Q);
        // Dropping with Q releases the crate and leaves it non-kinematic, so physics resumes.
        Assert.False(held.Grabbed || body.isKinematic);
        Key(KeyCode.G);
        // Shift while holding places the crate snapped: position rounded to whole units, yaw to
        // 90, and it is left kinematic and released.
        Key(KeyCode.LeftShift);
        Vector3 p = crate.transform.position;
        Assert.Equal(new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)), p);
        Assert.Equal(90, crate.transform.eulerAngles.y, 1);
        Assert.True(body.isKinematic && !held.Grabbed);
        crate.transform.position = Cam.position + Cam.forward * 4;
        Frames(1);
        Key(KeyCode.G);
        // X deletes the held crate. The comparison relies on Unity treating a destroyed object as
        // equal to null.
        Key(KeyCode.X);
        Frames(1);
        Assert.True(crate == null);
        held = Ahead("Objects/Crate", 4).GetComponent<GrabbableObject>();
        Frames(1);
        Key(KeyCode.G);
        held.photonView.TransferOwnership(Other);
        // After ownership moves to Other, the crate is still held at 1.5 seconds and released by
        // 2.1 seconds.
        Seconds(1.5f);
        Assert.True(held.Grabbed);
        Seconds(0.6f);
        Assert.False(held.Grabbed || grab.CurrentObjectGrabbed);
    }

    // Job 22: interact, and nothing when dead
    [Fact]
    public void Interact()
    {
        Host();
        AudioSource sound = Ahead("Objects/Radio", 4).GetComponent<AudioSource>();
        Frames(1);
        Assert.True(PlayerInteraction.Instance.InteractionDetected);
        Key(KeyCode.E);
        Assert.True(sound.isPlaying);
        sound.Stop();
        // One hundred damage is assumed lethal. A dead player's E press must not start the radio.
        PlayerHealth.Instance.Damage(100, 0, false);
        Key(KeyCode.E);
        Assert.False(sound.isPlaying);
    }

    // Job 23: save a world, list it on the title, host it again
    [Fact]
    public void SaveWorld()
    {
        Host();
        GameObject crate = Spawn("Objects/Crate", new Vector3(3, 1, 5));
        crate.transform.rotation = Quaternion.Euler(0, 90, 0);
        crate.GetComponent<GrabbableObject>().SetKinematic(true);
        Spawn("Objects/Radio", new Vector3(-3, 1, 5));
        Field<TMPro.TMP_InputField>(SaveSystem.instance, "WorldNameField").text = "My World";
        SaveSystem.instance.BeginDataSave();
        // The world is written as JSON under SavedMaps, named after the input field text plus
        // ".World".
        WorldData world = JsonUtility.FromJson<WorldData>(File.ReadAllText(SaveDir + "/SavedMaps/My World.World"));
        SaveableObject saved = world.SavedObjects.Single(o => o.ObjectName == "Crate");
        // Expects scene id 2, both spawned objects saved, and the crate's folder, position and
        // kinematic flag kept.
        Assert.Equal((2, 2, "Objects", 3f, 1f, 5f, true), (world.SceneID, world.SavedObjects.Count, saved.FolderName, saved.Position.x, saved.Position.y, saved.Position.z, saved.IsKinematic));
        Assert.Equal(90, saved.Rotation.y, 1);
        PauseMenu.Instance.Quit();
        // Waits out the quit delay before dismissing the popup that follows.
        Seconds(2.1f);
        Popup.Instance.Okay();
        Frames(1);
        TitleController.Instance.OpenSaves();
        Object.FindObjectsOfType<SaveSlot>().Single(s => Text(s, "NameDisplay") == "My World").OnPress();
        MapLoader.Instance.QuickStart(true);
        Frames(3);
        // Ordering by name puts the crate before the radio, so index 0 is the crate.
        Rigidbody[] loaded = Object.FindObjectsOfType<SaveableGameObject>().Select(o => o.GetComponent<Rigidbody>()).OrderBy(r => r.name).ToArray();
        Assert.Equal(new Vector3(3, 1, 5), loaded[0].transform.position);
        Assert.Equal(90, loaded[0].transform.eulerAngles.y, 1);
        // Only the crate was set kinematic before saving, and reloading keeps that difference.
        Assert.Equal((2, true, false), (loaded.Length, loaded[0].isKinematic, loaded[1].isKinematic));
    }

    // Job 23 fails: saving off, an empty or too long name
    [Fact]
    public void SaveWorldRefused()
    {
        Host();
        Spawn("Objects/Crate", new Vector3(3, 1, 5));
        int worlds = Profile.SavedWorldNames.Count;
        var name = Field<TMPro.TMP_InputField>(SaveSystem.instance, "WorldNameField");
        // Both an empty name and a 31-character name are expected to be refused.
        foreach (string text in new[] { "", new string('a', 31) })
        {
            name.text = text;
            SaveSystem.instance.BeginDataSave();
        }
        name.text = "Fine";
        // With saving turned off, even a valid name is refused with a popup.
        SaveSystem.instance.CanSave = false;
        SaveSystem.instance.BeginDataSave();
        Assert.Equal("Cannot save in this map!", PopupText);
        // No world name was added by any of the three refused attempts.
        Assert.Equal(worlds, Profile.SavedWorldNames.Count);
        Assert.Equal(2, Directory.GetFiles(SaveDir + "/SavedMaps").Length);
    }

    // Job 24: pause, resume, quit
    [Fact]
    public void Pause()
    {
        Host();
        GameObject menu = Field<GameObject>(PauseMenu.Instance, "Menu");
        Key(KeyCode.Escape);
        Assert.True(menu.activeSelf && Cursor.visible && MainInputController.Instance.InterfaceCovering);
        PauseMenu.Instance.Resume();
        Assert.False(menu.activeSelf || Cursor.visible || MainInputController.Instance.InterfaceCovering);
        Key(KeyCode.Tab);
        // With the creative menu covering the screen, Escape does not open the pause menu.
        Key(KeyCode.Escape);
        Assert.False(menu.activeSelf);
        Key(KeyCode.Tab);
        PauseMenu.Instance.Quit();
        // Quitting broadcasts a leave message carrying the player name.
        Assert.Contains(PhotonHost.SentRpcs, r => r.Method == "GlobalChatMessage" && (string)r.Args[0] == "Tester left");
        Assert.False(Field<TMPro.TMP_Text>(VisualStatsUpdates.Instance, "HealthText").gameObject.activeInHierarchy);
        // The room is still joined at 1.9 seconds. The loop then allows up to nine more frames for
        // leaving.
        Seconds(1.9f);
        Assert.True(PhotonNetwork.InRoom);
        for (int i = 0; i < 9 && PhotonNetwork.InRoom; i++) Frames(1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Loading);
        Frames(1);
        // The disconnect popup appears one frame after the title scene loads.
        Assert.StartsWith("Disconnected: ", PopupText);
        OkayAll();
    }

    // Job 25: network helpers
    [Fact]
    public void NetworkHelpers()
    {
        // Hosts with rank 2, which later shows up as the Rank2 sprite on the other player's
        // display.
        Vector3 me = Host(d => d.Rank = 2).transform.position;
        Player far = new Player(3, "Far");
        // One player 5 units away owned by Other, and one 200 units away owned by a third player.
        GameObject near = Spawn("Player/Player", me + Vector3.right * 5, Other), away = Spawn("Player/Player", me + Vector3.right * 200, far);
        AudioSource radio = Spawn("Objects/Radio", me).GetComponent<AudioSource>();
        ServerSoundPlayer.Instance.PlaySound(radio, true);
        Assert.True(radio.isPlaying);
        // The flagged sound sends NetworkedNoise only to the nearby player, leaving out the far
        // one.
        Assert.Equal(new object[] { Other }, PhotonHost.SentRpcs.Where(r => r.Method == "NetworkedNoise").Select(r => r.Target));
        ServerSoundPlayer.Instance.PlaySound(radio);
        // Without the flag, the sound RPC targets all players.
        Assert.Equal("All", PhotonHost.SentRpcs.Last().Target);
        var around = Find<NetGetNearby>().GetNearbyUsers();
        Assert.Equal(2, around.Count);
        Assert.DoesNotContain(far, around);
        PhotonTransformView[] views = new[] { Spawn("Objects/Crate", me + Vector3.right * 200, Other), Spawn("Objects/Crate", me + Vector3.right * 200), near, away }
            .Select(o => o.GetComponent<PhotonTransformView>()).ToArray();
        Frames(1);
        // A crate owned by Other at 200 units has its transform sync off. The tester's own crate
        // and both players stay on.
        Assert.Equal(new[] { false, true, true, true }, views.Select(v => v.enabled));
        Seconds(0.5f);
        // The far player's sync is off at half a second and back on at one second.
        Assert.False(views[3].enabled);
        Seconds(0.5f);
        Assert.True(views[3].enabled && views[2].enabled);
        var stream = new PhotonStream(true);
        // Writes the local display's state to a stream, then reads it into the near player's
        // display, as the network would.
        Object.FindObjectsOfType<PlayerUsernameDisplay>().Single(u => u.photonView.IsMine).OnPhotonSerializeView(stream, default);
        PlayerUsernameDisplay other = near.GetComponent<PlayerUsernameDisplay>();
        other.OnPhotonSerializeView(new PhotonStream(false, stream.ToArray()), default);
        // The name shows the player name followed by an id in parentheses.
        Assert.Equal("Tester (4242)", Text(other, "NameText"));
        Assert.Equal("Rank2", Field<Image>(other, "RankImage").sprite.name);
        Assert.True(Field<Image>(other, "RankImage").gameObject.activeSelf);
        Assert.False(Field<TMPro.TMP_Text>(Object.FindObjectsOfType<PlayerUsernameDisplay>()[0], "NameText").gameObject.activeSelf);
        ParentingSystem.Instance.SetObjectParent(radio.gameObject, near);
        // Parenting puts the radio under the near player at zero local offset.
        Assert.Equal((near.transform, Vector3.zero), (radio.transform.parent, radio.transform.localPosition));
        int gone = away.GetPhotonView().ViewID;
        Object.Destroy(away);
        Frames(1);
        // An RPC naming the destroyed player's view id leaves the radio under its current parent.
        ParentingSystem.Instance.photonView.RPC("ServerSetParent", RpcTarget.All, radio.gameObject.GetPhotonView().ViewID, gone);
        Assert.Equal(near.transform, radio.transform.parent);
    }

    // Job 26: UI effects
    [Fact]
    public void UiEffects()
    {
        EngineHost.LoadScene(0);
        Frames(1);
        ButtonGrow grow = Find<ButtonGrow>();
        Transform button = grow.transform;
        grow.OnPointerEnter(null);
        Seconds(1);
        float big = button.localScale.x;
        // One second of hover grows the button to between 1.15 and 1.3.
        Assert.InRange(big, 1.15f, 1.3f);
        grow.OnPointerExit(null);
        Seconds(1);
        // One second after exit the button has shrunk by at least 0.1 but is still above 1.01.
        Assert.InRange(button.localScale.x, 1.01f, big - 0.1f);
        grow.OnPointerDown(null);
        Assert.Equal(Vector3.one, button.localScale);
        grow.OnPointerEnter(null);
        Frames(30);
        // Disabling the button mid-grow resets its scale to one.
        button.gameObject.SetActive(false);
        Assert.Equal(Vector3.one, button.localScale);
        button.GetComponent<ButtonDoClickGlobal>().OnPointerClick(null);
        Assert.True(GlobalSoundManager.Instance.ClickSound.isPlaying);
        // The title camera turns about 5 degrees of yaw per 60 frames, and the shop display about
        // 30.
        Assert.Equal(5, Turn(Find<TitleCamSpin>().transform), 2);
        TitleController.Instance.OpenShop();
        Assert.Equal(30, Turn(Field<Transform>(Find<ShopLoader>(), "ObjectVisualContainer")), 2);
    }

    /// <summary>
    /// Returns the change in yaw over 60 frames as a raw difference without wrapping, so a turn
    /// from 358 to 3 degrees returns -355.
    /// </summary>
    static float Turn(Transform spun)
    {
        float y = spun.eulerAngles.y;
        Frames(60);
        return spun.eulerAngles.y - y;
    }
}
