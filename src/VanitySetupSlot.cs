/*
 * A single entry in the vanity loadout list. A click equips the part it holds, if that part is
 * still in OwnedVanity, and then refreshes the whole list. Hovering shows the part's name, health,
 * speed (left out when it is zero) and description in the global cursor info box, and leaving
 * hides the box.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VanitySetupSlot : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image SlotImage;
    [SerializeField] TMP_Text Text;
    VanityPart MyVanity;
    public void OnPointerClick(PointerEventData eventData)
    {
        // OwnedVanity.Contains checks for this same VanityPart object, because VanityPart does not
        // override Equals.
        if (PlayerSaveFile.Instance.PlayerData.OwnedVanity.Contains(MyVanity))
        {
            PlayerSaveFile.Instance.EquipVanity(MyVanity);
        }
        GlobalSoundManager.Instance.ClickSound2.Play();
        // The refresh destroys this slot as well; OnDestroy then hides the info box, so the
        // tooltip does not stay on screen.
        VanitySetupManager.Instance.UpdateList();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string Str = VanityData.Instance.VanityIds[MyVanity.ID].VanityName + ", Health:" + VanityData.Instance.VanityIds[MyVanity.ID].VanityHealth.ToString();
        if (VanityData.Instance.VanityIds[MyVanity.ID].VanitySpeed != 0)
        {
            Str += ", SPEED:" + VanityData.Instance.VanityIds[MyVanity.ID].VanitySpeed.ToString();
        }
        Str += ", Description: " + VanityData.Instance.VanityIds[MyVanity.ID].VanityDescription;
        GlobalCursorInfoBox.Instance.ShowBox(Str);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GlobalCursorInfoBox.Instance.HideBox();
    }

    /// <summary>
    /// Part.ID indexes both VanitySprites and VanityIds, so it must be a valid index in each.
    /// </summary>
    public void Setup(VanityPart Part)
    {
        MyVanity = Part;

        SlotImage.sprite = VanityData.Instance.VanitySprites[Part.ID];
        Text.text = VanityData.Instance.VanityIds[Part.ID].VanityName;
    }

    private void OnDestroy()
    {
        GlobalCursorInfoBox.Instance.HideBox();
    }
}
