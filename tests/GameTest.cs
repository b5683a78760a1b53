// Shared steps for the tests: a fresh engine and profile folder, frames, and the title and map as a user reaches them.
using System;
using System.IO;
using System.Linq;
using PlaintextEncryption;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly string SaveDir;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        SaveDir = Application.persistentDataPath + "/Save";
        GameHost.Setup();
    }

    public void Dispose()
    {
        if (Directory.Exists(ConfigHome)) Directory.Delete(ConfigHome, true);
    }

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) EngineHost.Step();
    }
    protected static void Seconds(float seconds) => Frames((int)(seconds * 60) + 1);
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static T Field<T>(object component, string name) => GameHost.Field<T>(component, name);
    protected static string Text(object component, string field) => Field<TMP_Text>(component, field).text;
    protected static string PopupText => Text(Popup.Instance, "MessageText");
    protected static PlayerData Profile => PlayerSaveFile.Instance.PlayerData;
    protected static bool Loading => Field<GameObject>(LoadingScreenManager.Instance, "LoadingScreen").activeSelf;

    // Okay on each popup, the newest first; the title then stands connected, loading screen off, no popup left.
    protected static void OkayAll()
    {
        Frames(2);
        for (int i = 0; i < 10 && Find<Popup>() != null; i++) { UnityEngine.Object.FindObjectsOfType<Popup>().Last().Okay(); Frames(2); }
        Assert.Null(Find<Popup>());
        Assert.True(PhotonNetwork.IsConnected);
        Assert.False(Loading);
    }

    // A created profile as an earlier run left it.
    protected void SaveProfile(Action<PlayerData> edit = null)
    {
        PlayerData data = JsonUtility.FromJson<PlayerData>("{}");
        data.Created = true;
        data.UserID = 4242;
        data.Username = "Tester";
        data.Money = 500;
        data.MaxXP = 100;
        edit?.Invoke(data);
        Directory.CreateDirectory(SaveDir);
        File.WriteAllText(SaveDir + "/Save.txt", StringCipher.Encrypt(JsonUtility.ToJson(data), "YOUR_SAVE_KEY_HERE"));
    }

    // The title with a created profile, connected, its success popup closed and the lobby joined.
    protected void Online(Action<PlayerData> edit = null)
    {
        SaveProfile(edit);
        EngineHost.LoadScene(0);
        Frames(2);
        Popup.Instance.Okay();
        Frames(1);
    }

    // Hosts a room on the map from the title; returns the local player once it stands in the room.
    protected GameObject Host(Action<PlayerData> edit = null)
    {
        Online(edit);
        return HostFromTitle();
    }

    protected static GameObject HostFromTitle()
    {
        TitleController.Instance.OpenMapMenu();
        MapLoader.Instance.SetMap(2);
        MapLoader.Instance.QuickStart(true);
        Frames(3);
        return PlayerHealth.Instance.gameObject;
    }
}
