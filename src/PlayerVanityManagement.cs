/*
 * Applies the local player's equipped cosmetics when their avatar spawns. ApplyStats adds each
 * equipped part's health and speed bonuses, and then EquipStuff spawns a networked model for each
 * slot under its parent transform. Only the owning client does this, reading slots from
 * PlayerSaveFile and stats and names from VanityData. Every spawned mesh is added to
 * PlayerPerspective's ObjectsToHide.
 */
using UnityEngine;
using Photon.Pun;

public class PlayerVanityManagement : MonoBehaviourPun
{
    public static PlayerVanityManagement Instance;
    // Player cosmetics
    [SerializeField] private Transform HatParent, MaskParent, BackGearParent, BeakParent;
    private GameObject Hat, Mask, BackGear, Beak;

    private void Awake()
    {
        // Remote copies return here, since the owner's PhotonNetwork.Instantiate calls already
        // create the models for everyone in the room.
        if (!photonView.IsMine) return;

        Instance = this;
        ApplyStats();
        EquipStuff();
    }

    private void EquipStuff()
    {
        // Each model loads from the Vanity resource folder by its VanityData name. Empty hat, mask
        // and beak slots spawn placeholder models, while an empty back slot spawns nothing.
        if (PlayerSaveFile.Instance.PlayerData.Hat != null)
        { Hat = SummonObject("Vanity/" + VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Hat.ID].VanityName, HatParent); }
        else { Hat = SummonObject("Vanity/NoHat", HatParent); }

        if (PlayerSaveFile.Instance.PlayerData.FaceMask != null)
        { Mask = SummonObject("Vanity/" + VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.FaceMask.ID].VanityName, MaskParent); }
        else { Mask = SummonObject("Vanity/NoEyes", MaskParent); }

        if (PlayerSaveFile.Instance.PlayerData.Beak != null)
        { Beak = SummonObject("Vanity/" + VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Beak.ID].VanityName, BeakParent); }
        else { Beak = SummonObject("Vanity/NoBeak", BeakParent); }

        if (PlayerSaveFile.Instance.PlayerData.BackGear != null)
        { BackGear = SummonObject("Vanity/" + VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.BackGear.ID].VanityName, BackGearParent); }
    }
    /// <summary>
    /// Bonuses are added onto the current values, so calling this more than once stacks them. It
    /// needs PlayerHealth and PlayerMovement instances to be set by the time this Awake runs.
    /// </summary>
    private void ApplyStats()
    {
        if (PlayerSaveFile.Instance.PlayerData.Hat != null)
        {
            PlayerHealth.Instance.MaxHealth += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Hat.ID].VanityHealth;
            PlayerMovement.Instance.WalkSpeed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Hat.ID].VanitySpeed;
        }
        if (PlayerSaveFile.Instance.PlayerData.FaceMask != null)
        {
            PlayerHealth.Instance.MaxHealth += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.FaceMask.ID].VanityHealth;
            PlayerMovement.Instance.WalkSpeed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.FaceMask.ID].VanitySpeed;
        }
        if (PlayerSaveFile.Instance.PlayerData.BackGear != null)
        {
            PlayerHealth.Instance.MaxHealth += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.BackGear.ID].VanityHealth;
            PlayerMovement.Instance.WalkSpeed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.BackGear.ID].VanitySpeed;
        }
        if (PlayerSaveFile.Instance.PlayerData.Beak != null)
        {
            PlayerHealth.Instance.MaxHealth += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Beak.ID].VanityHealth;
            PlayerMovement.Instance.WalkSpeed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Beak.ID].VanitySpeed;
        }
    }

    // Summons items and adds them to perspective hide
    public GameObject SummonObject(string ObjectNames, Transform Parent)
    {
        // Spawns the object at the origin for all clients in the room; ParentingSystem then places
        // it under Parent.
        GameObject SpawnedObject = PhotonNetwork.Instantiate(ObjectNames, Vector3.zero, Quaternion.identity);
        MeshRenderer[] Meshes = SpawnedObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer Mesh in Meshes)
        {
            PlayerPerspective.Instance.ObjectsToHide.Add(Mesh);
        }
        ParentingSystem.Instance.SetObjectParent(SpawnedObject, Parent.gameObject);
        return SpawnedObject;
    }
}
