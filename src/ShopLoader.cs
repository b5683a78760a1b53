/*
 * Runs the shop screen. At Start it builds one clickable slot for each entry in the gun and vanity
 * arrays set in the inspector. Clicking a slot calls back into SelectGun or SelectVanity, which
 * fill in the matching stats panel, set the buy button label and spawn a 3D preview. BuyGun works
 * on whichever item is selected: it checks ownership, rank and money, then asks PlayerSaveFile to
 * take the money and grant the item. After that it selects the item again so the label refreshes.
 * After any selection only one of SelectedGun and SelectedVanity is non-null, which is how BuyGun
 * knows what to buy.
 */
using Photon.Pun;
using System.Collections;
using TMPro;
using UnityEngine;

public class ShopLoader : MonoBehaviour
{
    public BuyableGun[] GunsList;
    public BuyableVanity[] VanityList;

    /// <summary>
    /// Set by SelectGun, which also clears SelectedVanity; SelectVanity does the reverse.
    /// </summary>
    private BuyableGun SelectedGun;
    private BuyableVanity SelectedVanity;
    [SerializeField] GameObject GunSlot;
    [SerializeField] GameObject VanitySlot;
    [SerializeField] TMP_Text ButtonBuyText;
    [SerializeField] GameObject BuyButton;
    [SerializeField] Transform GunListParent;
    [SerializeField] Transform VanityListParent;
    [SerializeField] Transform ObjectVisualContainer;
    /// <summary>
    /// The preview model spawned for the current selection; it is destroyed before each new one is
    /// made, so at most one exists.
    /// </summary>
    GameObject CurrentDisplay;
    public static ShopLoader Instance { get; private set; }

    [SerializeField] GameObject GunStats;
    [SerializeField] GameObject VanityStats;

    #region GUNTEXT
    [SerializeField] TMP_Text GunNameText;
    [SerializeField] TMP_Text GunDamageText;
    [SerializeField] TMP_Text GunRangeText;
    [SerializeField] TMP_Text GunDescText;
    [SerializeField] TMP_Text GunRankText;
    #endregion

    #region VANITYTEXT
    [SerializeField] TMP_Text VanityNameText;
    [SerializeField] TMP_Text VanityHealthText;
    [SerializeField] TMP_Text VanitySpeedText;
    [SerializeField] TMP_Text VanityTypeText;
    [SerializeField] TMP_Text VanityDescText;
    [SerializeField] TMP_Text VanityRankText;
    #endregion

    [SerializeField] UnityEngine.UI.Image GunRankIcon;
    [SerializeField] UnityEngine.UI.Image VanityRankIcon;

    private void Awake()
    {
        // Set in Awake so that the slots built in Start can reach this shop through Instance when
        // clicked.
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        LoadShop();
        GunStats.SetActive(false);
        VanityStats.SetActive(false);
    }

    public void SelectGun(BuyableGun gun,int SlotID)
    {
        GunStats.SetActive(true);
        VanityStats.SetActive(false);

        GunNameText.text = GunsData.Instance.ReturnGunName(gun.Gun.GunID);
        GunDamageText.text = "DMG: " + GunsData.Instance.ReturnGunData(gun.Gun.GunID).WeaponDamage.ToString();
        GunRangeText.text = "DIST: "+ GunsData.Instance.ReturnGunData(gun.Gun.GunID).ShootingRange.ToString();
        GunDescText.text = "Description: " + GunsData.Instance.ReturnGunData(gun.Gun.GunID).WeaponDescription;
        // gun.Rank is used directly as an index into RankAssets.Ranks, so it must be a valid index
        // there.
        GunRankIcon.sprite = RankAssets.Instance.Ranks[gun.Rank].RankIcon;
        GunRankText.text = RankAssets.Instance.Ranks[gun.Rank].RankName + " Rank";

        SelectedVanity = null;
        if(CurrentDisplay != null)
        {
            Destroy(CurrentDisplay);
        }
        BuyButton.SetActive(true);
        SelectedGun = gun;

        // A gun counts as owned if it is in the owned list or is currently equipped.
        if(PlayerSaveFile.Instance.GetOwnedGunByID(gun.Gun) != null | PlayerSaveFile.Instance.GetEquippedByID(gun.Gun) != null)
        {
            ButtonBuyText.text = "Owned";
        }
        else
        {
            ButtonBuyText.text = gun.Price.ToString()+"$";
        }

        // The prefab path is "Guns/" followed by the model name from GunsData, loaded from a
        // Resources folder.
        CurrentDisplay = Instantiate(Resources.Load<GameObject>("Guns/" + GunsData.Instance.ReturnGunModel(gun.Gun.GunID)));

        SetupDisplay();
    }

    public void SelectVanity(BuyableVanity Vanity,int SlotID)
    {
        GunStats.SetActive(false);
        VanityStats.SetActive(true);

        VanityNameText.text = VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanityName;
        VanityHealthText.text = "HP: " + VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanityHealth.ToString();
        VanityTypeText.text = "TYPE: " + VanityData.Instance.VanityIds[Vanity.Vanity.ID].Type.ToString();
        VanityDescText.text = "Description: " + VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanityDescription;
        VanityRankIcon.sprite = RankAssets.Instance.Ranks[Vanity.Rank].RankIcon;
        VanityRankText.text = RankAssets.Instance.Ranks[Vanity.Rank].RankName + " Rank";

        if (PlayerSaveFile.Instance.GetOwnVanity(Vanity.Vanity))
        {
            ButtonBuyText.text = "Owned";
        }
        else
        {
            ButtonBuyText.text = Vanity.Price.ToString() + "$";
        }

        // A speed of 0 clears the speed line instead of showing "SPEED: 0".
        if (VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanitySpeed != 0)
        {
            VanitySpeedText.text = "SPEED: " + VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanitySpeed.ToString();
        }
        else
        {
            VanitySpeedText.text = string.Empty;
        }
        SelectedGun = null;
        if (CurrentDisplay != null)
        {
            Destroy(CurrentDisplay);
        }
        BuyButton.SetActive(true);
        SelectedVanity = Vanity;
        // The vanity preview prefab is found by its display name under "Vanity/", so that name
        // must match the resource name.
        CurrentDisplay = Instantiate(Resources.Load<GameObject>("Vanity/"+VanityData.Instance.VanityIds[Vanity.Vanity.ID].VanityName));
        SetupDisplay();
    }

    /// <summary>
    /// Parents the preview under the display container and resets its local position and scale, so
    /// every model sits at the same place and size.
    /// </summary>
    void SetupDisplay()
    {
        CurrentDisplay.transform.SetParent(ObjectVisualContainer);
        CurrentDisplay.transform.localPosition = Vector3.zero;
        CurrentDisplay.transform.localScale = Vector3.one;
    }

    public void BuyGun()
    {
        if(SelectedGun != null)
        {
            // Buys only when the gun is neither owned nor equipped; an owned gun skips straight to
            // the reselect below.
            if(PlayerSaveFile.Instance.GetOwnedGunByID(SelectedGun.Gun) == null & PlayerSaveFile.Instance.GetEquippedByID(SelectedGun.Gun) == null)
            {
                if(PlayerSaveFile.Instance.PlayerData.Rank >= SelectedGun.Rank)
                {
                    if (PlayerSaveFile.Instance.PlayerData.Money >= SelectedGun.Price)
                    {
                        // Hashtable here is System.Collections.Hashtable; the flag keys are passed
                        // through to PlayerSaveFile unchanged.
                        Hashtable MoneyIsNow = new Hashtable
                        {
                            { "MoneyChangeNow",1}
                        };

                        // Money is taken first and then the item is added, both through
                        // PlayerSaveFile.
                        PlayerSaveFile.Instance.ChangeMoney(-SelectedGun.Price, MoneyIsNow);
                        Hashtable AddWeaponHash = new Hashtable
                        {
                            { "AddGunHash",1}
                        };
                        PlayerSaveFile.Instance.AddWeapon(SelectedGun.Gun, AddWeaponHash);
                    }
                    else
                    {
                        // Not enough money returns at once, with no popup and no reselect, so the
                        // price label stays as it was.
                        return;
                    }
                }
                else
                {
                    // A rank that is too low shows a popup and still falls through to the reselect
                    // below.
                    PopupManager.Instance.MakePopup("Rank too low!", false);
                }
            }
            // Selecting again rebuilds the panel and preview, so a finished purchase now shows
            // "Owned".
            SelectGun(SelectedGun, 0);
        }
        else if(SelectedVanity != null)
        {
            // The vanity branch works the same way as the gun branch, except that ownership is one
            // call to GetOwnVanity.
            if (!PlayerSaveFile.Instance.GetOwnVanity(SelectedVanity.Vanity))
            {
                if (PlayerSaveFile.Instance.PlayerData.Rank >= SelectedVanity.Rank)
                {
                    if (PlayerSaveFile.Instance.PlayerData.Money >= SelectedVanity.Price)
                    {
                        Hashtable MoneyIsNow = new Hashtable
                        {
                            { "MoneyChangeNow",1}
                        };

                        PlayerSaveFile.Instance.ChangeMoney(-SelectedVanity.Price, MoneyIsNow);


                        Hashtable AddVanityHash = new Hashtable
                        {
                            { "AddVanityHash",1}
                        };
                        PlayerSaveFile.Instance.AddVanity(SelectedVanity.Vanity,AddVanityHash);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    PopupManager.Instance.MakePopup("Rank too low!", false);
                }
            }
            SelectVanity(SelectedVanity, 0);
        }
    }

    /// <summary>
    /// Each slot gets its index in the array as its ID; both loops follow the same instantiate,
    /// parent, unit scale and Set sequence.
    /// </summary>
    void LoadShop()
    {
        for(int i = 0; i < GunsList.Length; i++)
        {
            GameObject Slot = Instantiate(GunSlot);
            Slot.transform.SetParent(GunListParent);
            Slot.transform.localScale = Vector3.one;
            Slot.GetComponent<GunShopSlot>().Set(GunsList[i],i);
        }

        for(int i = 0; i < VanityList.Length; i++)
        {
            GameObject Slot = Instantiate(VanitySlot);
            Slot.transform.SetParent(VanityListParent);
            Slot.transform.localScale = Vector3.one;
            Slot.GetComponent<VanityShopSlot>().Set(VanityList[i], i);
        }
    }
}

/// <summary>
/// A shop entry: the gun granted on purchase, with its price and the rank needed to buy it.
/// </summary>
[System.Serializable]
public class BuyableGun
{
    public int Price;
    public int Rank;
    public OwnedGun Gun;
}
