/*
 * Cycles the player's weapon slot and updates the weapon HUD. EquippedWeapon 0 means empty hands,
 * and values from 1 up index EquippedWeapons with an offset of one. ChangeWeapon does nothing
 * while Cooldown, which Update lowers each frame, is still positive. Otherwise it asks
 * PlayerGunManager to unequip, and stops if that fails. UpdateImportant then equips the chosen gun
 * and sets its icon and name, and UpdateBasics shows the ammo of whatever is held.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class GunGameplayEquipping : MonoBehaviourPunCallbacks
{
    private float Cooldown = 0.5f;
    public static GunGameplayEquipping Instance;

    [SerializeField] Image WeaponIcon;
    [SerializeField] TMP_Text GunNameText;
    [SerializeField] TMP_Text BulletText;

    public int EquippedWeapon;

    void Awake()
    {
        Instance = this;
        // Guns are reloaded as soon as this component wakes, so GunsData.Instance must already be
        // assigned by then.
        GunsData.Instance.ReloadAllWeapons();
    }

    void Update()
    {
        // Cooldown falls by the elapsed seconds, so it passes zero about half a second after load.
        Cooldown -= 1 * Time.deltaTime;
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
    }

    public void ChangeWeapon()
    {
        if(PlayerSaveFile.Instance.PlayerData.EquippedWeapons.Count <= 0 || Cooldown > 0)
        {
            return;
        }

        //Returns if fails to swap
        if(!PlayerGunManager.Instance.EquipGuns(null))
        {
            return;
        }

        // Wraps around: with two equipped guns, EquippedWeapon goes 0, 1, 2 and then from 2 back
        // to 0. In this reset branch UpdateBasics runs before UpdateImportant's re-equip, while
        // the other branch runs them in the opposite order.
        if(EquippedWeapon >= PlayerSaveFile.Instance.PlayerData.EquippedWeapons.Count || PlayerSaveFile.Instance.PlayerData.EquippedWeapons.Count <= 0)
        {
            EquippedWeapon = 0;
            UpdateBasics();
            UpdateImportant();
        }
        else
        {
            EquippedWeapon++;
            UpdateImportant();
            UpdateBasics();
        }

    }

    public void UpdateImportant()
    {
        // Slot 0 equips nothing, and the HUD changes only when EquipGuns reports success.
        if(EquippedWeapon == 0)
        {
            if(PlayerGunManager.Instance.EquipGuns(null))
            {
                WeaponIcon.sprite = GunsData.Instance.NoWeaponSprite;
                GunNameText.text = "No Weapon";
            }
        }
        else
        {
            // Slot n reads EquippedWeapons[n - 1], so slot 1 shows the first equipped gun. Its
            // GunID indexes GunSprites directly.
            if (PlayerGunManager.Instance.EquipGuns(GunsData.Instance.ReturnGunData(PlayerSaveFile.Instance.PlayerData.EquippedWeapons[EquippedWeapon - 1].GunID)))
            {
                WeaponIcon.sprite = GunsData.Instance.GunSprites[PlayerSaveFile.Instance.PlayerData.EquippedWeapons[EquippedWeapon - 1].GunID];
                GunNameText.text = GunsData.Instance.ReturnGunName(PlayerSaveFile.Instance.PlayerData.EquippedWeapons[EquippedWeapon - 1].GunID);
            }
        }
    }
    public void UpdateBasics()
    {
        // Ammo is shown as current/max, for example 12/30, only while a weapon is held; otherwise
        // the text is cleared.
        if(PlayerGunManager.Instance.HoldingWeapon)
        {
            BulletText.text = PlayerGunManager.Instance.CurrentGun.CurrentAmmo.ToString() + "/" + PlayerGunManager.Instance.CurrentGun.MaxAmmo.ToString();
        }
        else
        {
            BulletText.text = string.Empty;
        }
    }
}
