using UnityEngine;

public class GunsData : MonoBehaviour
{
    public static GunsData Instance;

    // Index = GunID
    public GunData[] Guns;
    public Sprite[] GunSprites;
    public Sprite NoWeaponSprite;

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public string ReturnGunName(int GunID) { return Guns[GunID].WeaponName; }
    public GunData ReturnGunData(int GunID) { return Guns[GunID]; }
    public string ReturnGunModel(int GunID) { return Guns[GunID].ModelName; }

    public void ReloadAllWeapons()
    {
        foreach (GunData Gun in Guns)
        {
            Gun.CurrentAmmo = Gun.MaxAmmo;
        }
    }
}
