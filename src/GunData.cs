[System.Serializable]
public class GunData
{
    public string WeaponName;
    public string WeaponDescription;
    public int WeaponDamage;
    public float ShootingRange;
    public int MaxAmmo;
    public int CurrentAmmo;
    // The prefab name under Resources/Guns
    public string ModelName;
}
