/*
 * Runs the loadout screen for vanity parts, using the four slots (hat, face mask, back gear, beak)
 * in PlayerSaveFile.PlayerData. UpdateList is the single refresh point: it rebuilds one clickable
 * slot for each owned but unequipped part, then redraws the slot icons and the totals line.
 * Equipping happens from VanitySetupSlot clicks, and Unequip moves a part from a slot back into
 * the owned list. Both paths end by calling UpdateList, so the screen always reflects the save
 * data.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VanitySetupManager : MonoBehaviour
{
    public static VanitySetupManager Instance;

    [SerializeField] Image HatImage;
    [SerializeField] Image FaceMaskImage;
    [SerializeField] Image BackGearImage;
    [SerializeField] Image BeakImage;
    [SerializeField] Transform EquippedParent;
    /// <summary>
    /// Prefab that has a VanitySetupSlot component; one copy is made for each entry in OwnedVanity.
    /// </summary>
    [SerializeField] GameObject VanitySlot;

    [SerializeField] TMP_Text Stats;
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Clears the old slots and then builds new ones from OwnedVanity, so the list shows parts that
    /// are owned but not equipped.
    /// </summary>
    public void UpdateList()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the indexes stay
        // stable while this loop runs.
        for(int i = 0; i < EquippedParent.childCount; i++)
        {
            Destroy(EquippedParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < PlayerSaveFile.Instance.PlayerData.OwnedVanity.Count; i++)
        {
            GameObject VanitySlotSpawn = Instantiate(VanitySlot);
            VanitySlotSpawn.transform.SetParent(EquippedParent);
            VanitySlotSpawn.transform.localScale = Vector3.one;
            // The slot keeps this same VanityPart object, which VanitySetupSlot later looks up
            // with OwnedVanity.Contains.
            VanitySlotSpawn.GetComponent<VanitySetupSlot>().Setup(PlayerSaveFile.Instance.PlayerData.OwnedVanity[i]);
        }

        UpdateIcons();
        UpdateStats();
    }

    /// <summary>
    /// Adds each equipped part's speed and health to a base of 6 speed and 100 health. For example,
    /// a hat with +20 health and -1 speed, with the other slots empty, shows "MAX HP: 120 || SPEED:
    /// 5".
    /// </summary>
    void UpdateStats()
    {
        int Speed = 6;
        int Health = 100;
        // An empty slot (null) and a negative ID are both skipped, so the -99 default adds
        // nothing.
        if (PlayerSaveFile.Instance.PlayerData.Hat != null && PlayerSaveFile.Instance.PlayerData.Hat.ID >= 0)
        {
            Speed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Hat.ID].VanitySpeed;
            Health += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Hat.ID].VanityHealth;
        }
        if (PlayerSaveFile.Instance.PlayerData.FaceMask != null && PlayerSaveFile.Instance.PlayerData.FaceMask.ID >= 0)
        {
            Speed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.FaceMask.ID].VanitySpeed;
            Health += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.FaceMask.ID].VanityHealth;
        }
        if (PlayerSaveFile.Instance.PlayerData.BackGear != null && PlayerSaveFile.Instance.PlayerData.BackGear.ID >= 0)
        {
            Speed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.BackGear.ID].VanitySpeed;
            Health += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.BackGear.ID].VanityHealth;
        }
        if (PlayerSaveFile.Instance.PlayerData.Beak != null && PlayerSaveFile.Instance.PlayerData.Beak.ID >= 0)
        {
            Speed += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Beak.ID].VanitySpeed;
            Health += VanityData.Instance.VanityIds[PlayerSaveFile.Instance.PlayerData.Beak.ID].VanityHealth;
        }

        // The total is only displayed here; this method does not change the save data.
        Stats.text = "MAX HP: " + Health.ToString() + " || SPEED: " + Speed.ToString();
    }

    /// <summary>
    /// Slots are processed in order hat, mask, back gear, beak. A negative ID (VanityPart's default
    /// is -99) hides that slot's icon, as an empty slot does.
    /// </summary>
    void UpdateIcons()
    {
        if(PlayerSaveFile.Instance.PlayerData.Hat != null && PlayerSaveFile.Instance.PlayerData.Hat.ID >= 0)
        {
            HatImage.gameObject.SetActive(true);
            HatImage.sprite = VanityData.Instance.VanitySprites[PlayerSaveFile.Instance.PlayerData.Hat.ID];
        }
        else
        {
            HatImage.gameObject.SetActive(false);
        }
        if (PlayerSaveFile.Instance.PlayerData.FaceMask != null && PlayerSaveFile.Instance.PlayerData.FaceMask.ID >= 0)
        {
            FaceMaskImage.gameObject.SetActive(true);
            FaceMaskImage.sprite = VanityData.Instance.VanitySprites[PlayerSaveFile.Instance.PlayerData.FaceMask.ID];
        }
        else
        {
            FaceMaskImage.gameObject.SetActive(false);
        }
        if (PlayerSaveFile.Instance.PlayerData.BackGear != null && PlayerSaveFile.Instance.PlayerData.BackGear.ID >= 0)
        {
            BackGearImage.gameObject.SetActive(true);
            BackGearImage.sprite = VanityData.Instance.VanitySprites[PlayerSaveFile.Instance.PlayerData.BackGear.ID];
        }
        else
        {
            BackGearImage.gameObject.SetActive(false);
        }
        if (PlayerSaveFile.Instance.PlayerData.Beak != null && PlayerSaveFile.Instance.PlayerData.Beak.ID >= 0)
        {
            BeakImage.gameObject.SetActive(true);
            BeakImage.sprite = VanityData.Instance.VanitySprites[PlayerSaveFile.Instance.PlayerData.Beak.ID];
        }
        else
        {
            BeakImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// SlotCount 0 to 3 maps to hat, face mask, back gear and beak, in the same order as
    /// UpdateIcons.
    /// </summary>
    public void Unequip(int SlotCount)
    {
        switch (SlotCount)
        {
            case 0:
                if (PlayerSaveFile.Instance.PlayerData.Hat != null)
                {
                    // A negative ID returns early, with no click sound and no refresh.
                    if (PlayerSaveFile.Instance.PlayerData.Hat.ID < 0)
                    {
                        return;
                    }
                    // The part goes back into OwnedVanity and the slot is set to null, so it shows
                    // up in the list again as equippable.
                    PlayerSaveFile.Instance.PlayerData.OwnedVanity.Add(PlayerSaveFile.Instance.PlayerData.Hat);
                    PlayerSaveFile.Instance.PlayerData.Hat = null;
                }
                break;
            case 1:
                if(PlayerSaveFile.Instance.PlayerData.FaceMask != null)
                {
                    if (PlayerSaveFile.Instance.PlayerData.FaceMask.ID < 0)
                    {
                        return;
                    }
                    PlayerSaveFile.Instance.PlayerData.OwnedVanity.Add(PlayerSaveFile.Instance.PlayerData.FaceMask);
                    PlayerSaveFile.Instance.PlayerData.FaceMask = null;
                }
                break;
            case 2:
                if(PlayerSaveFile.Instance.PlayerData.BackGear != null)
                {
                    if (PlayerSaveFile.Instance.PlayerData.BackGear.ID < 0)
                    {
                        return;
                    }
                    PlayerSaveFile.Instance.PlayerData.OwnedVanity.Add(PlayerSaveFile.Instance.PlayerData.BackGear);
                    PlayerSaveFile.Instance.PlayerData.BackGear = null;
                }
                break;
            case 3:
                if(PlayerSaveFile.Instance.PlayerData.Beak != null)
                {
                    if (PlayerSaveFile.Instance.PlayerData.Beak.ID < 0)
                    {
                        return;
                    }
                    PlayerSaveFile.Instance.PlayerData.OwnedVanity.Add(PlayerSaveFile.Instance.PlayerData.Beak);
                    PlayerSaveFile.Instance.PlayerData.Beak = null;
                }
                break;
        }

        // This runs for a null slot and for a SlotCount outside 0 to 3 too; in those cases nothing
        // is moved, but the sound plays and the list refreshes.
        GlobalSoundManager.Instance.ClickSound2.Play();

        UpdateList();
    }
}
