/*
 * Keeps the player's persistent profile and world saves. A single instance survives scene loads,
 * loads PlayerData from an encrypted JSON file in Awake and writes it back on pause and quit. It
 * also provides the money, XP, inventory and equip operations that other scripts call. Worlds are
 * stored as separate plain JSON files in a SavedMaps folder, and their names are tracked in
 * PlayerData.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class OwnedGun
{
    public int GunID;
}
[Serializable]
public class PlayerData
{
    public bool Created;
    public int UserID = 1;
    public string Username = "Unfinished";
    public float Sensitivity = 9;
    public float GameVolume = 1;
    public int Quality = 10;
    public int Money;

    public int Rank;
    public int CurrentXP;
    public int MaxXP;

    public List<OwnedGun> OwnedWeapons;
    public List<OwnedGun> EquippedWeapons;
    public List<VanityPart> OwnedVanity;

    /// <summary>
    /// Null means the slot is empty; equipping moves a part between OwnedVanity and its slot.
    /// </summary>
    public VanityPart Hat;
    public VanityPart FaceMask;
    public VanityPart BackGear;
    public VanityPart Beak;

    public int Resolution;

    /// <summary>
    /// Names of world files under Save/SavedMaps, without the .World extension.
    /// </summary>
    public List<string> SavedWorldNames;
}

public class PlayerSaveFile : MonoBehaviour
{
    // For logic and save 
    public static PlayerSaveFile Instance;
    /// <summary>
    /// The Save folder under the persistent data path; it holds Save.txt and SavedMaps.
    /// </summary>
    private string DataPath;
    public PlayerData PlayerData;

    // For saving the levels
    public string CurrentWorldToLoad;

    private void Awake()
    {
        DataPath = Application.persistentDataPath + "/Save";
        // Slots are reset to null on every start so the empty state does not depend on what the
        // inspector serialized.
        PlayerData.Hat = null;
        PlayerData.FaceMask = null;
        PlayerData.BackGear = null;
        PlayerData.Beak = null;

        // A second copy destroys itself, leaving the first loaded instance in use across scenes.
        if (Instance != null) { Destroy(this.gameObject); return; }

        LoadData();

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    private void Start()
    {
        TemplateMaps();
    }
    /// <summary>
    /// Unity calls this with pause true and with pause false, so the file is written both on
    /// pausing and on resuming.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        SaveData();
    }

    public void SetSensitivity(float Set) { PlayerData.Sensitivity = Set; }
    public void SetSavedVolume(float Set) { PlayerData.GameVolume = Set; }

    /// <summary>
    /// This runs only when SavedMaps does not exist yet. It creates the folder and copies two
    /// built-in worlds from StreamingAssets into it, along with their names.
    /// </summary>
    private void TemplateMaps()
    {
        if (!Directory.Exists(DataPath + "/SavedMaps"))
        {
            Directory.CreateDirectory(DataPath + "/SavedMaps");

            if (Directory.Exists(Application.streamingAssetsPath))
            {
                File.Copy(Application.streamingAssetsPath + "/Built In Saves/GunGun Town.World", DataPath + "/SavedMaps/GunGun Town.World");
                PlayerData.SavedWorldNames.Add("GunGun Town");

                File.Copy(Application.streamingAssetsPath + "/Built In Saves/GunGun Towers No NPC.World", DataPath + "/SavedMaps/GunGun Towers No NPC.World");
                PlayerData.SavedWorldNames.Add("GunGun Towers No NPC");
            }
            else { PopupManager.Instance.MakePopup("Unfortunately, built in saves could not be loaded due to device type or limitations", false); }
        }
    }
    private void LoadData()
    {
        if (!Directory.Exists(DataPath)) { Directory.CreateDirectory(DataPath); }

        if (File.Exists(DataPath + "/Save.txt"))
        {
            // Save.txt holds PlayerData as JSON passed through StringCipher; FromJson replaces the
            // whole PlayerData object.
            string JsonString = PlaintextEncryption.StringCipher.Decrypt(File.ReadAllText(DataPath + "/Save.txt"), "YOUR_SAVE_KEY_HERE");
            // The checks below treat a slot whose loaded ID is negative as empty and set it back
            // to null.
            PlayerData = JsonUtility.FromJson<PlayerData>(JsonString);

            // Update null
            if (PlayerData.Hat.ID < 0) { PlayerData.Hat = null; }
            if (PlayerData.FaceMask.ID < 0) { PlayerData.FaceMask = null; }
            if (PlayerData.BackGear.ID < 0) { PlayerData.BackGear = null; }
            if (PlayerData.Beak.ID < 0) { PlayerData.Beak = null; }
        }
    }
    public void SaveData()
    {
        string JsonStuff = PlaintextEncryption.StringCipher.Encrypt(JsonUtility.ToJson(PlayerData), "YOUR_SAVE_KEY_HERE");
        File.WriteAllText(DataPath + "/Save.txt", JsonStuff);
    }
    private void OnApplicationQuit()
    {
        SaveData();
    }

    public void ChangeMoney(int Amount, Hashtable Pass)
    {
        // This applies only when the Hashtable has the key MoneyChangeNow; otherwise the call does
        // nothing. Amount may be negative, and nothing keeps Money above zero.
        if (Pass.ContainsKey("MoneyChangeNow"))
        {
            PlayerData.Money += Amount;

            // Updates the currency for the player.
            if (CurrencyUpdater.Instance != null) { CurrencyUpdater.Instance.UpdateCurrency(); }
        }
    }
    public void AddWeapon(OwnedGun Gun, Hashtable Pass)
    {
        if (Pass.ContainsKey("AddGunHash"))
        {
            // A fresh OwnedGun is stored, so the caller's object never ends up in the list.
            OwnedGun AddedGun = new OwnedGun();
            AddedGun.GunID = Gun.GunID;
            PlayerData.OwnedWeapons.Add(AddedGun);
        }
    }
    public void AddRankXP(int Amount)
    {
        // XP is clamped into 0..MaxXP first, so at rank 5 or above it just fills to MaxXP and
        // stops.
        PlayerData.CurrentXP = Mathf.Clamp(PlayerData.CurrentXP + Amount, 0, PlayerData.MaxXP);
        if (PlayerData.Rank >= 5) { return; }
        if (PlayerData.CurrentXP >= PlayerData.MaxXP)
        {
            // Rank increases
            PlayerData.Rank++;
            PlayerData.CurrentXP = 0;
            // The next threshold is MaxXP * (sqrt(MaxXP) / 1.5) / 5, truncated. For example, 100
            // gives 100 * 6.667 / 5 = 133, and 133 then gives 204.
            PlayerData.MaxXP = (int)(PlayerData.MaxXP * (Mathf.Sqrt(PlayerData.MaxXP) / 1.5f) / 5);
            if (ChatSystem.Instance != null) { ChatSystem.Instance.SendLocalMessage("Your rank has increased! Rank: " + Instance.PlayerData.Rank, 1, "", false); }
        }
    }
    public void AddVanity(VanityPart Vanity, Hashtable Pass)
    {
        if (Pass.ContainsKey("AddVanityHash"))
        {
            VanityPart Add = new VanityPart();
            Add.ID = Vanity.ID;
            PlayerData.OwnedVanity.Add(Add);
        }
    }

    // Equip items from shops and what not
    public void EquipItem(bool Equipping, OwnedGun Gun)
    {
        // Moves the given instance between the lists. OwnedGun has no Equals override, so Remove
        // matches by reference. Pass the object held in the source list, such as one from
        // GetOwnedGunByID, or the Add still runs while the source keeps its entry.
        if (Equipping)
        {
            PlayerData.EquippedWeapons.Add(Gun);
            PlayerData.OwnedWeapons.Remove(Gun);
        }
        else
        {
            PlayerData.OwnedWeapons.Add(Gun);
            PlayerData.EquippedWeapons.Remove(Gun);
        }
    }

    // Equip vanity items from vanity menu
    public void EquipVanity(VanityPart Vanity)
    {
        // The part's type from VanityData picks its slot. An occupied slot returns its old part to
        // OwnedVanity, and then the new part takes the slot and is removed from OwnedVanity.
        if (VanityData.Instance.VanityIds[Vanity.ID].Type == VanityEnum.Hat)
        {
            if (PlayerData.Hat == null) { PlayerData.Hat = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
            else { PlayerData.OwnedVanity.Add(PlayerData.Hat); PlayerData.Hat = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
        }

        if (VanityData.Instance.VanityIds[Vanity.ID].Type == VanityEnum.Face)
        {
            if (PlayerData.FaceMask == null) { PlayerData.FaceMask = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
            else { PlayerData.OwnedVanity.Add(PlayerData.FaceMask); PlayerData.FaceMask = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
        }

        if (VanityData.Instance.VanityIds[Vanity.ID].Type == VanityEnum.BackGear)
        {
            if (PlayerData.BackGear == null) { PlayerData.BackGear = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
            else { PlayerData.OwnedVanity.Add(PlayerData.BackGear); PlayerData.BackGear = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
        }

        if (VanityData.Instance.VanityIds[Vanity.ID].Type == VanityEnum.Beak)
        {
            if (PlayerData.Beak == null) { PlayerData.Beak = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
            else { PlayerData.OwnedVanity.Add(PlayerData.Beak); PlayerData.Beak = Vanity; PlayerData.OwnedVanity.Remove(Vanity); }
        }
    }

    // Refreshes data
    public OwnedGun GetOwnedGunByID(OwnedGun Original)
    {
        // Returns the first stored instance with the same GunID, or null, giving an object that
        // EquipItem can remove by reference.
        for (int i = 0; i < PlayerData.OwnedWeapons.Count; i++)
        {
            if (PlayerData.OwnedWeapons[i].GunID == Original.GunID) { return PlayerData.OwnedWeapons[i]; }
        }
        return null;
    }
    public OwnedGun GetEquippedByID(OwnedGun Original)
    {
        for (int i = 0; i < PlayerData.EquippedWeapons.Count; i++)
        {
            if (PlayerData.EquippedWeapons[i].GunID == Original.GunID) { return PlayerData.EquippedWeapons[i]; }
        }
        return null;
    }
    public bool GetOwnVanity(VanityPart Vanity)
    {
        if (PlayerData.Hat != null)
        {
            if (PlayerData.Hat.ID == Vanity.ID) { return true; }
        }
        if (PlayerData.FaceMask != null)
        {
            if (PlayerData.FaceMask.ID == Vanity.ID) { return true; }
        }
        if (PlayerData.BackGear != null)
        {
            if (PlayerData.BackGear.ID == Vanity.ID) { return true; }
        }
        if (PlayerData.Beak != null)
        {
            if (PlayerData.Beak.ID == Vanity.ID) { return true; }
        }
        for (int i = 0; i < PlayerData.OwnedVanity.Count; i++)
        {
            if (Vanity.ID == PlayerData.OwnedVanity[i].ID) { return true; }
        }
        return false;
    }

    // Saving maps
    private bool ContainsWorldSave(string WorldName)
    {
        if (PlayerData.SavedWorldNames.Contains(WorldName)) { return true; }
        return false;
    }
    public void DeleteWorld(string FileName)
    {
        // File.Delete does not throw when the file is already gone; the name is removed either
        // way.
        File.Delete(DataPath + "/SavedMaps/" + FileName + ".World");
        PlayerData.SavedWorldNames.Remove(FileName);
    }
    public void SaveWorld(List<SaveableObject> SavedList, int SceneID, string WorldName)
    {
        // add to list and save
        if (!ContainsWorldSave(WorldName))
        {
            // Re-saving under an existing name overwrites the file without adding a second name.
            // SavedWorldNames reaches disk only on the next SaveData.
            PlayerData.SavedWorldNames.Add(WorldName);
        }
        WorldData WorldInformation = new WorldData();
        List<SaveableObject> Objs = new List<SaveableObject>();
        WorldInformation.SavedObjects = Objs;
        WorldInformation.SavedObjects = SavedList;
        WorldInformation.SceneID = SceneID;
        string Encoded = JsonUtility.ToJson(WorldInformation);

        File.WriteAllText(DataPath + "/SavedMaps/" + WorldName + ".World", Encoded);
    }
    public WorldData LoadWorld()
    {
        // World data
        WorldData NewSave = new WorldData();
        NewSave.SavedObjects = new List<SaveableObject>();
        // Reads the world named by CurrentWorldToLoad, so set that first; File.ReadAllText throws
        // if the file is missing.
        NewSave = JsonUtility.FromJson<WorldData>(File.ReadAllText(DataPath + "/SavedMaps/" + CurrentWorldToLoad + ".World"));
        return NewSave;
    }
}
