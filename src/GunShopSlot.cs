/*
 * One gun entry in the shop list. Set stores the offered gun and its ID and shows the gun's sprite
 * and name. A click plays the click sound and passes both values to ShopLoader.SelectGun.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
public class GunShopSlot : MonoBehaviour, IPointerClickHandler
{
    BuyableGun MyGun;
    [SerializeField] Image MainImage;
    [SerializeField] TMP_Text NameText;
    /// <summary>
    /// Passed in through Set and forwarded unchanged to SelectGun.
    /// </summary>
    int ID;

    public void OnPointerClick(PointerEventData eventData)
    {
        GlobalSoundManager.Instance.ClickSound.Play();
        ShopLoader.Instance.SelectGun(MyGun, ID);
    }

    public void Set(BuyableGun SetOwned, int ID)
    {
        this.ID = ID;
        MyGun = SetOwned;
        MainImage.sprite = GunsData.Instance.GunSprites[MyGun.Gun.GunID];
        NameText.text = GunsData.Instance.ReturnGunName(SetOwned.Gun.GunID);
        
    }
}
