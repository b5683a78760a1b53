/*
 * One gun button on the loadout screen. SetupStuff stores the gun and shows its sprite and name. A
 * click toggles the gun between equipped and unequipped through PlayerSaveFile, then redraws the
 * whole list through GunSetupManager. Hovering shows the gun's stats in the shared cursor info
 * box, which is hidden again on pointer exit and when the slot is destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class GunSetupSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image SlotImage;
    [SerializeField] TMP_Text Text;
    OwnedGun MyGun;
    public void SetupStuff(OwnedGun gun)
    {
        MyGun = gun;
        SlotImage.sprite = GunsData.Instance.GunSprites[MyGun.GunID];
        Text.text = GunsData.Instance.ReturnGunName(MyGun.GunID);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // An equipped gun is unequipped. Otherwise it is added only while fewer than two guns are
        // equipped, so a third is refused with a popup.
        if(PlayerSaveFile.Instance.PlayerData.EquippedWeapons.Contains(MyGun))
        {
            PlayerSaveFile.Instance.EquipItem(false, MyGun);
        }
        else if(PlayerSaveFile.Instance.PlayerData.EquippedWeapons.Count < 2)
        {
            PlayerSaveFile.Instance.EquipItem(true, MyGun);
        }
        else
        {
            PopupManager.Instance.MakePopup("You cannot have more than 2 guns equipped!", false);
        }

        // The list is rebuilt even when nothing changed, which destroys this slot; its OnDestroy
        // then hides the info box.
        GunSetupManager.Instance.ReloadList();
        GlobalSoundManager.Instance.ClickSound.Play();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        var Data = GunsData.Instance.ReturnGunData(MyGun.GunID);
        // Builds one line such as "Pistol, DMG:10, DIST:50, Description: ..." from the gun's data.
        GlobalCursorInfoBox.Instance.ShowBox(Data.WeaponName + ", DMG:" + Data.WeaponDamage.ToString() + ", DIST:" + Data.ShootingRange.ToString() + ", Description: " + Data.WeaponDescription);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalCursorInfoBox.Instance.HideBox();
    }

    void OnDestroy()
    {
        GlobalCursorInfoBox.Instance.HideBox();
    }
}
