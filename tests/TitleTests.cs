/*
 * Walks the title scene's flows: sign-up, connecting, the menus, shop, loadouts, rank, settings,
 * chat log and saved worlds. Each is driven through the scripts' public methods and checked in the
 * profile, private UI fields and popup text. Most tests start at Online with the profile edited
 * before it is written, so the title loads already connected. SignUp and the connection tests load
 * scene 0 themselves so they can see the first popups. Where popups follow one another, Okay on
 * one lets the next appear, and the Frames after it lets the scripts react.
 */
using System;
using System.IO;
using System.Linq;
using PlaintextEncryption;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Child i of the transform held in the named private field, as component T.
    /// </summary>
    static T Slot<T>(object owner, string parent, int i) => Field<Transform>(owner, parent).GetChild(i).GetComponent<T>();
    /// <summary>
    /// Reads activeSelf, so the field's own flag counts, whatever its parents are set to.
    /// </summary>
    static bool Shown(object owner, string field) => Field<GameObject>(owner, field).activeSelf;
    static string Box => Text(GlobalCursorInfoBox.Instance, "BoxText");

    // Job 1: sign-up
    [Fact]
    public void SignUp()
    {
        // With no save file the first popup asks a new user to sign up.
        EngineHost.LoadScene(0); Frames(1);
        Assert.StartsWith("You seem to be new here!", PopupText);
        var sign = Find<PlayerSignSystem>();
        Popup.Instance.Okay(); Frames(1);
        Assert.True(Shown(sign, "SignupCanvas"));
        var name = Field<TMP_InputField>(sign, "Username");
        // Each bad name is refused with its own popup and leaves the profile uncreated; 1
        // character is too short and 22 too long.
        foreach (var (bad, why) in new[] { ("you idiot", "Name is inappropriate"), ("TheAdmin", "Name can not reference or impersonate the game creator."),
            ("a", "Name too short."), (new string('a', 22), "Name too long.") })
        {
            name.text = bad;
            sign.SignUp();
            Assert.Equal(why, PopupText);
            Popup.Instance.Okay(); Frames(1);
            Assert.False(Profile.Created);
        }
        // 21 characters is accepted, one under the refused 22; signing up again with "Bo" then
        // replaces the name and creates the profile.
        name.text = new string('b', 21);
        sign.SignUp();
        Assert.Equal(name.text, Profile.Username);
        name.text = "Bo";
        sign.SignUp();
        Assert.True(Profile.Created);
        Assert.Equal("Bo", Profile.Username);
        Assert.Equal("Your username has been made! Here is your ID: " + Profile.UserID, PopupText);
        Popup.Instance.Okay(); Frames(2);
        Assert.False(Shown(sign, "SignupCanvas"));
        // Once the ID popup closes, the title connects and reports it.
        Assert.Equal("Server join successful", PopupText);
    }

    // Job 2: connect
    [Fact]
    public void Connect()
    {
        SaveProfile();
        EngineHost.LoadScene(0); Frames(1);
        // The title flow leaves a quit request set, as Menus expects, so it is cleared here; the
        // final assert then sees only the one Cancel makes.
        EngineHost.ClearQuitRequest();
        // The loading screen stays up until the connection succeeds a frame later.
        Assert.True(Loading);
        Frames(1);
        Assert.Equal("Server join successful", PopupText);
        Popup.Instance.Okay(); Frames(1);
        Assert.False(Loading);
        Assert.True(Shown(TitleController.Instance, "TitleMenu"));
        PhotonNetwork.Disconnect(); Frames(2);
        // DisconnectByClientLogic is Photon's cause for a disconnect the client asked for; the
        // popup also offers Cancel.
        Assert.Equal("Disconnected: DisconnectByClientLogic", PopupText);
        Assert.True(Shown(Popup.Instance, "CancelButton"));
        // Okay on the disconnect popup reconnects.
        Popup.Instance.Okay(); Frames(2);
        Assert.True(PhotonNetwork.IsConnected);
        Assert.Equal("Server join successful", PopupText);
        PhotonNetwork.Disconnect(); Frames(2);
        Assert.False(EngineHost.QuitRequested);
        // Cancel on the same popup requests a quit instead.
        Popup.Instance.Cancel();
        Assert.True(EngineHost.QuitRequested);
    }

    // Job 2 fails: banned ID
    [Fact]
    public void ConnectBanned()
    {
        // ID -999 is treated as banned: two popups, then a quit request, without ever connecting.
        SaveProfile(d => d.UserID = -999);
        EngineHost.LoadScene(0); Frames(1);
        EngineHost.ClearQuitRequest();
        Assert.StartsWith("It seems your ID was banned", PopupText);
        Popup.Instance.Okay(); Frames(1);
        Assert.StartsWith("You can find a link", PopupText);
        Popup.Instance.Okay(); Frames(2);
        Assert.True(EngineHost.QuitRequested);
        Assert.False(PhotonNetwork.IsConnected);
    }

    // Job 3: title menus
    [Fact]
    public void Menus()
    {
        Online(d => { d.OwnedWeapons.Add(new OwnedGun { GunID = 0 }); d.OwnedVanity.Add(new VanityPart { ID = 1 }); });
        var t = TitleController.Instance;
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("Ver: 1.0", Text(t, "VersionText"));
        Assert.True(GlobalSoundManager.Instance.TitleTheme.isPlaying);
        t.ClickSoundPlay();
        Assert.True(t.Click.isPlaying);
        // Parallel arrays: opening i must show only panel i, and where a slot type is listed,
        // slots of that type must exist only while their panel is open.
        string[] panels = { "TitleMenu", "MapMenu", "ShopMenu", "GunSetup", "VanitySetup", "SavedWorlds", "Options", "RecentChatLog", "ServerMenu" };
        Action[] opens = { t.OpenTitleMenu, t.OpenMapMenu, t.OpenShop, t.OpenGunSetup, t.OpenVanitySetup, t.OpenSaves, t.OpenSettings, t.OpenRecentChatLog, t.OpenServers };
        Type[] slots = { null, typeof(MapSlot), typeof(GunShopSlot), typeof(GunSetupSlot), typeof(VanitySetupSlot), typeof(SaveSlot), null, null, null };
        for (int i = 0; i < panels.Length; i++)
        {
            opens[i]();
            // Types of every live behaviour after the open, so slots left from an earlier panel
            // would be seen.
            var seen = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.GetType()).ToList();
            for (int j = 0; j < panels.Length; j++)
            {
                Assert.Equal(i == j, Shown(t, panels[j]));
                if (slots[j] != null) Assert.Equal(i == j, seen.Contains(slots[j]));
            }
        }
        Assert.Equal("GunGun Town", Text(Slot<MapSlot>(MapLoader.Instance, "MapListParent", 0), "MapName"));
        Assert.Equal("Pistol", Text(Slot<GunSetupSlot>(GunSetupManager.Instance, "OwnedParent", 0), "Text"));
        Assert.Equal("Goggles", Text(Slot<VanitySetupSlot>(VanitySetupManager.Instance, "EquippedParent", 0), "Text"));
        // Two built-in saved worlds are listed; SavedWorlds deletes one of them.
        Assert.Equal(2, Field<Transform>(TitleSaveLoader.Instance, "SaveParent").childCount);
    }

    // Job 4: shop
    [Fact]
    public void Shop()
    {
        // Rank 1 and the 500 money from SaveProfile decide what can be bought below.
        Online(d => d.Rank = 1);
        var shop = ShopLoader.Instance;
        Assert.Equal((3, 5), (Field<Transform>(shop, "GunListParent").childCount, Field<Transform>(shop, "VanityListParent").childCount));
        var pistol = Slot<GunShopSlot>(shop, "GunListParent", 0);
        Assert.Equal("Pistol", Text(pistol, "NameText"));
        Assert.Same(GunsData.Instance.GunSprites[0], Field<Image>(pistol, "MainImage").sprite);
        pistol.OnPointerClick(null); Frames(1);
        Assert.True(Shown(shop, "GunStats"));
        Assert.Equal(new[] { "Pistol", "DMG: 20", "DIST: 30", "Bronze Rank", "100$" },
            new[] { "GunNameText", "GunDamageText", "GunRangeText", "GunRankText", "ButtonBuyText" }.Select(f => Text(shop, f)));
        var showcase = Field<Transform>(shop, "ObjectVisualContainer");
        // The pistol costs 100: 500 − 100 leaves 400, shown in both the profile and the currency
        // text.
        shop.BuyGun(); Frames(1);
        Assert.Equal(400, Profile.Money);
        Assert.Contains(Profile.OwnedWeapons, g => g.GunID == 0);
        Assert.Equal("400$", Text(CurrencyUpdater.Instance, "MoneyText"));
        Assert.Equal("Owned", Text(shop, "ButtonBuyText"));
        Assert.Equal("Pistol(Clone)", showcase.GetChild(0).name);
        // Buying something already owned charges nothing and adds no second copy.
        shop.BuyGun();
        Assert.Equal(400, Profile.Money);
        Assert.Single(Profile.OwnedWeapons);
        // BuyGun also buys the selected cosmetic: the Top Hat costs 200, leaving 400 − 200 = 200.
        Slot<VanityShopSlot>(shop, "VanityListParent", 0).OnPointerClick(null); Frames(1);
        Assert.Equal(new[] { "Top Hat", "HP: 20", "TYPE: Hat", "", "200$" },
            new[] { "VanityNameText", "VanityHealthText", "VanityTypeText", "VanitySpeedText", "ButtonBuyText" }.Select(f => Text(shop, f)));
        Assert.Equal("Top Hat(Clone)", showcase.GetChild(0).name);
        shop.BuyGun();
        Assert.Equal(200, Profile.Money);
        Assert.Contains(Profile.OwnedVanity, v => v.ID == 0);
        Assert.Equal("Owned", Text(shop, "ButtonBuyText"));
        // Slot 2 needs a higher rank than 1, so a popup refuses it.
        Slot<VanityShopSlot>(shop, "VanityListParent", 2).OnPointerClick(null);
        shop.BuyGun();
        Assert.Equal("Rank too low!", PopupText);
        Popup.Instance.Okay();
        // Slot 3 costs 500 with only 200 left; it is refused without a popup, and the price stays
        // on the button.
        Slot<VanityShopSlot>(shop, "VanityListParent", 3).OnPointerClick(null);
        shop.BuyGun();
        Assert.Equal("500$", Text(shop, "ButtonBuyText"));
        Assert.Equal(200, Profile.Money);
        Assert.Single(Profile.OwnedVanity);
    }

    // Job 5: gun loadout
    [Fact]
    public void GunLoadout()
    {
        Online(d => { for (int i = 0; i < 3; i++) d.OwnedWeapons.Add(new OwnedGun { GunID = i }); });
        TitleController.Instance.OpenGunSetup();
        var m = GunSetupManager.Instance;
        // Equipping moves a gun out of the owned list, so clicking slot 0 twice equips guns 0 and
        // 1 and leaves gun 2 owned.
        for (int i = 0; i < 2; i++) { Slot<GunSetupSlot>(m, "OwnedParent", 0).OnPointerClick(null); Frames(1); }
        Assert.Equal(new[] { 0, 1 }, Profile.EquippedWeapons.Select(g => g.GunID));
        Slot<GunSetupSlot>(m, "OwnedParent", 0).OnPointerClick(null);
        // A third gun is refused, since at most 2 may be equipped.
        Assert.Equal("You cannot have more than 2 guns equipped!", PopupText);
        Assert.Equal(2, Profile.EquippedWeapons.Count);
        Frames(1);
        Slot<GunSetupSlot>(m, "EquippedParent", 0).OnPointerClick(null); Frames(1);
        // Unequipping gun 0 appends it to the owned list, giving [2, 0].
        Assert.Equal(new[] { 2, 0 }, Profile.OwnedWeapons.Select(g => g.GunID));
        Assert.Equal(2, Field<Transform>(m, "OwnedParent").childCount);
        var slot = Slot<GunSetupSlot>(m, "OwnedParent", 0);
        // Hovering shows the info box for gun 2, the Sniper; leaving hides it.
        slot.OnPointerEnter(null);
        Assert.True(Shown(GlobalCursorInfoBox.Instance, "Box"));
        Assert.Equal("Sniper, DMG:100, DIST:150, Description: One shot, far away.", Box);
        slot.OnPointerExit(null);
        Assert.False(Shown(GlobalCursorInfoBox.Instance, "Box"));
    }

    // Job 6: cosmetic loadout
    [Fact]
    public void CosmeticLoadout()
    {
        // Owned cosmetics become goggles (1), the Top Hat (0) and item 4, in that order.
        Online(d => d.OwnedVanity.Add(new VanityPart { ID = 1 }));
        foreach (int hat in new[] { 0, 4 }) { Slot<VanityShopSlot>(ShopLoader.Instance, "VanityListParent", hat).OnPointerClick(null); ShopLoader.Instance.BuyGun(); }
        TitleController.Instance.OpenVanitySetup();
        var m = VanitySetupManager.Instance;
        // Slot 1 is the Top Hat; its HP 20 raises the base 100 to 120, and speed stays at the base
        // 6.
        Slot<VanitySetupSlot>(m, "EquippedParent", 1).OnPointerClick(null); Frames(1);
        Assert.Equal("MAX HP: 120 || SPEED: 6", Text(m, "Stats"));
        var goggles = Slot<VanitySetupSlot>(m, "EquippedParent", 0);
        goggles.OnPointerEnter(null);
        Assert.Equal("Goggles, Health:5, SPEED:-1, Description: Hard to see through.", Box);
        goggles.OnPointerExit(null);
        Assert.False(Shown(GlobalCursorInfoBox.Instance, "Box"));
        goggles.OnPointerClick(null); Frames(1);
        Assert.Equal(1, Profile.FaceMask.ID);
        Assert.Same(VanityData.Instance.VanitySprites[1], Field<Image>(m, "FaceMaskImage").sprite);
        // Goggles add 5 HP and take 1 speed: 125 and 5.
        Assert.Equal("MAX HP: 125 || SPEED: 5", Text(m, "Stats"));
        // Item 4 replaces the Top Hat, which goes back to the owned list; 115 and speed 6 give
        // item 4 HP 10 and speed +1.
        Slot<VanitySetupSlot>(m, "EquippedParent", 0).OnPointerClick(null); Frames(1);
        Assert.Equal((4, 0), (Profile.Hat.ID, Profile.OwnedVanity.Single().ID));
        Assert.Equal("MAX HP: 115 || SPEED: 6", Text(m, "Stats"));
        // Index 0 clears the hat; only the goggles remain: 105 and speed 5.
        m.Unequip(0); Frames(1);
        Assert.Null(Profile.Hat);
        Assert.False(Field<Image>(m, "HatImage").gameObject.activeSelf);
        Assert.True(Field<Image>(m, "FaceMaskImage").gameObject.activeSelf);
        Assert.Equal("MAX HP: 105 || SPEED: 5", Text(m, "Stats"));
    }

    // Job 7: rank
    [Fact]
    public void Rank()
    {
        // Rank 2 shows as Gold, and the XP reads against the MaxXP of 100 set by SaveProfile.
        Online(d => { d.Rank = 2; d.CurrentXP = 30; });
        var r = RankAssets.Instance;
        Assert.Equal("Rank: Gold", Text(r, "RankText"));
        Assert.Equal("30/100", Text(r, "CurrentMaxDisplay"));
        Assert.Same(GameHost.RankSprites[2], Field<Image>(r, "RankImage").sprite);
        Assert.Equal(Color.yellow, Field<Image>(r, "BarImage").color);
        var bar = Field<Slider>(r, "ExperienceBar");
        Assert.Equal((30f, 100f), (bar.value, bar.maxValue));
        // Hosting first gives the rank-up message a chat list to appear in.
        HostFromTitle();
        // 30 + 69 = 99 stays below 100; one more point reaches 100, moves to rank 3, resets XP to
        // 0 and raises MaxXP.
        PlayerSaveFile.Instance.AddRankXP(69);
        Assert.Equal((2, 99), (Profile.Rank, Profile.CurrentXP));
        PlayerSaveFile.Instance.AddRankXP(1);
        Assert.Equal((3, 0), (Profile.Rank, Profile.CurrentXP));
        Assert.True(Profile.MaxXP > 100);
        var line = Field<Transform>(ChatSystem.Instance, "ChatParent").GetChild(0).GetComponent<ChatMessage>();
        Assert.Equal("Your rank has increased! Rank: 3", Text(line, "Message"));
        // Huge XP stops at rank 5 with the bar full, CurrentXP equal to MaxXP.
        for (int i = 0; i < 3; i++) PlayerSaveFile.Instance.AddRankXP(100000);
        Assert.Equal(5, Profile.Rank);
        Assert.Equal(Profile.MaxXP, Profile.CurrentXP);
    }

    // Job 8: settings
    [Fact]
    public void SettingsMenu()
    {
        // Saved settings apply on load; resolution 1 sets a 1280-wide screen.
        Online(d => { d.Sensitivity = 5; d.GameVolume = 0.5f; d.Quality = 3; d.Resolution = 1; });
        var s = Find<Settings>();
        string[] labels = { "SensitivityCount", "VolumeCount", "QualityCount" };
        Assert.Equal(new[] { "Sensitivity: 5", "Volume: 0.5", "Quality: 3" }, labels.Select(f => Text(s, f)));
        Assert.Equal((0.5f, 3, 1280), (AudioListener.volume, QualitySettings.GetQualityLevel(), Screen.width));
        // Each slider is set, then its handler is called by hand, since the stub Slider raises no
        // change event.
        Field<Slider>(s, "SensSlider").value = 12;
        s.SetSlider();
        Field<Slider>(s, "VolumeSlider").value = 0.3f;
        s.SetVolume();
        Field<Slider>(s, "QualitySlider").value = 7;
        s.SetQuality();
        Field<TMP_Dropdown>(s, "ResolutionDropdown").value = 2;
        s.SetDropDownRes();
        Assert.Equal(new[] { "Sensitivity: 12", "Volume: 0.3", "Quality: 7" }, labels.Select(f => Text(s, f)));
        Assert.Equal((12f, 0.3f, 7, 2), (Profile.Sensitivity, Profile.GameVolume, Profile.Quality, Profile.Resolution));
        // Resolution option 2 gives 720 × 480.
        Assert.Equal((0.3f, 7, 720, 480), (AudioListener.volume, QualitySettings.GetQualityLevel(), Screen.width, Screen.height));
        // The controls list arrives as a run of popups, one after each Okay.
        s.PcControls();
        Assert.StartsWith("Escape - Open pause menu", PopupText);
        Popup.Instance.Okay();
        Assert.StartsWith("X - Destroy held object", PopupText);
    }

    // Job 9: recent chat log
    [Fact]
    public void ChatLog()
    {
        Host();
        // Waits 10 seconds before chatting, as Chat does before the message it expects to see.
        Seconds(10);
        ChatSystem.Instance.ChatBox.text = "hello";
        ChatSystem.Instance.SendChatMessage();
        PauseMenu.Instance.Quit();
        // Quit returns to the title, and three seconds let the title and its log load.
        Seconds(3);
        var log = Field<Transform>(Find<ChatLogTitle>(), "Parent");
        Assert.Equal(1, log.childCount);
        Assert.Equal("Tester(4242): hello", log.GetChild(0).GetComponent<TMP_Text>().text);
    }

    // Job 10: saved worlds
    [Fact]
    public void SavedWorlds()
    {
        Online();
        TitleController.Instance.OpenSaves();
        var list = TitleSaveLoader.Instance;
        Assert.Equal("GunGun Towers No NPC", Text(Slot<SaveSlot>(list, "SaveParent", 1), "NameDisplay"));
        // Deleting removes both the world file and its name from the profile.
        Slot<SaveSlot>(list, "SaveParent", 1).DeleteSaveFile(); Frames(1);
        Assert.False(File.Exists(SaveDir + "/SavedMaps/GunGun Towers No NPC.World"));
        Assert.Equal(new[] { "GunGun Town" }, Profile.SavedWorldNames);
        Assert.Equal(1, Field<Transform>(list, "SaveParent").childCount);
        // Pressing a save opens the map menu on that save's map.
        Slot<SaveSlot>(list, "SaveParent", 0).OnPress();
        Assert.True(Shown(TitleController.Instance, "MapMenu"));
        Assert.Equal("GunGun Town", Text(MapLoader.Instance, "MapNameText"));
        // A frame passes before the map slot is read, as in Hosting.
        Frames(1);
        Slot<MapSlot>(MapLoader.Instance, "MapListParent", 0).OnPointerClick(null);
        MapLoader.Instance.QuickStart(true);
        Frames(3);
        Assert.NotNull(PlayerHealth.Instance);
        Assert.Null(Find<SaveableGameObject>());
    }

    // Job 10 fails: no StreamingAssets
    [Fact]
    public void SavedWorldsMissing()
    {
        string dir = Application.streamingAssetsPath, aside = dir + "-aside";
        // The folder is moved aside for one test and restored in finally.
        // DisableTestParallelization in GameTest keeps other tests from running while it is away.
        Directory.Move(dir, aside);
        try
        {
            SaveProfile();
            EngineHost.LoadScene(0); Frames(1);
            Assert.StartsWith("Unfortunately, built in saves could not be loaded", PopupText);
            Assert.Empty(Profile.SavedWorldNames);
        }
        finally { Directory.Move(aside, dir); }
    }

    // Job 11: profile saved and read back
    [Fact]
    public void ProfileSaved()
    {
        Online(d => d.FaceMask = new VanityPart { ID = 1 });
        Profile.Hat = new VanityPart { ID = 0 };
        Profile.FaceMask = null;
        Profile.OwnedWeapons.Add(new OwnedGun { GunID = 2 });
        Profile.Sensitivity = 4;
        // Pausing writes the save file, encrypted, so field names such as Sensitivity do not
        // appear in plain text.
        EngineHost.Pause(true);
        string saved = File.ReadAllText(SaveDir + "/Save.txt");
        Assert.DoesNotContain("Sensitivity", saved);
        Assert.Equal(4f, JsonUtility.FromJson<PlayerData>(StringCipher.Decrypt(saved, "YOUR_SAVE_KEY_HERE")).Sensitivity);
        // Money set after the paused save must also come back after the restart below.
        Profile.Money = 321;
        EngineHost.Run(0, 1);
        GameHost.Setup();
        EngineHost.LoadScene(0); Frames(1);
        Assert.Equal((321, 0, 4f), (Profile.Money, Profile.Hat.ID, Profile.Sensitivity));
        Assert.Null(Profile.FaceMask);
        Assert.Equal(2, Profile.OwnedWeapons.Single().GunID);
        // The sensitivity slider is set from the restored profile.
        Assert.Equal(4, Field<Slider>(Find<Settings>(), "SensSlider").value);
    }
}
