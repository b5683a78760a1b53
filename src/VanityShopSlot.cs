/*
 * A shop slot for one vanity item. Set stores the item and its position in the shop list and shows
 * the item's sprite and name. A click plays a sound and hands both back to
 * ShopLoader.SelectVanity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VanityShopSlot : MonoBehaviour, IPointerClickHandler
{
    BuyableVanity MyVanity;

    [SerializeField] Image MainImage;
    [SerializeField] TMP_Text NameText;

    /// <summary>
    /// The slot's index in ShopLoader.VanityList, as given by LoadShop.
    /// </summary>
    int ID;
    public void OnPointerClick(PointerEventData eventData)
    {
        GlobalSoundManager.Instance.ClickSound.Play();
        ShopLoader.Instance.SelectVanity(MyVanity,ID);
    }

    public void Set(BuyableVanity SetOwned,int ID)
    {
        this.ID = ID;
        MyVanity = SetOwned;
        MainImage.sprite = VanityData.Instance.VanitySprites[MyVanity.Vanity.ID];
        NameText.text = VanityData.Instance.VanityIds[MyVanity.Vanity.ID].VanityName;
    }
}
