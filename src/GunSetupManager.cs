/*
 * Rebuilds the loadout screen. ReloadList empties the owned and equipped containers, then creates
 * one GunSetupSlot button per gun in the save's OwnedWeapons and EquippedWeapons lists.
 * GunSetupSlot calls ReloadList after each click, so both lists are redrawn from the save data
 * rather than patched in place.
 */
using UnityEngine;

public class GunSetupManager : MonoBehaviour
{
    public static GunSetupManager Instance;

    [SerializeField] Transform OwnedParent;
    [SerializeField] Transform EquippedParent;

    [SerializeField] GameObject GunButtonPrefab;

    void Awake()
    {
        Instance = this;
    }

    public void ReloadList()
    {

        // Destroy takes effect at the end of the frame. The loop indices therefore stay valid, and
        // the old slots exist alongside the new ones until then.
        for (var counter = 0; counter < OwnedParent.childCount; counter++)
        {
            Destroy(OwnedParent.GetChild(counter).gameObject);
        }
        for (var counter = 0; counter < EquippedParent.childCount; counter++)
        {
            Destroy(EquippedParent.GetChild(counter).gameObject);
        }

        foreach(OwnedGun item in PlayerSaveFile.Instance.PlayerData.OwnedWeapons)
        {
            var Clone = Instantiate(GunButtonPrefab);
            Clone.transform.SetParent(this.OwnedParent.transform);
            Compress(Clone, item);
        }
        foreach (OwnedGun item in PlayerSaveFile.Instance.PlayerData.EquippedWeapons)
        {
            var Clone = Instantiate(GunButtonPrefab);
            Clone.transform.SetParent(this.EquippedParent.transform);
            Compress(Clone, item);
        }
    }

    /// <summary>
    /// Shared setup for both lists. It resets the scale that SetParent altered and hands the gun to
    /// the slot.
    /// </summary>
    void Compress(GameObject Clone, OwnedGun item)
    {
        Clone.transform.localScale = Vector3.one;

        Clone.GetComponent<GunSetupSlot>().SetupStuff(item);
    }
}
