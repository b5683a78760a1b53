using UnityEngine;
using Photon.Pun;

public class PlayerGunManager : MonoBehaviourPun
{
    public static PlayerGunManager Instance;

    public GunData CurrentGun;
    public bool HoldingWeapon;
    public bool CamCondition;

    [SerializeField] Transform GunParent;
    private GameObject HeldModel;

    private void Awake()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        Instance = this;
    }

    public bool EquipGuns(GunData Gun)
    {
        if (PlayerHealth.Instance.Dead)
        {
            return false;
        }

        if (HeldModel != null)
        {
            PhotonNetwork.Destroy(HeldModel);
            HeldModel = null;
        }

        if (Gun != null)
        {
            HeldModel = PhotonNetwork.Instantiate("Guns/" + Gun.ModelName, GunParent.position, GunParent.rotation);
            ParentingSystem.Instance.SetObjectParent(HeldModel, GunParent.gameObject);
        }

        CurrentGun = Gun;
        HoldingWeapon = Gun != null;
        return true;
    }

    public void Shoot()
    {
        if (!HoldingWeapon || CurrentGun == null || CurrentGun.CurrentAmmo <= 0 || PlayerHealth.Instance.Dead)
        {
            return;
        }

        CurrentGun.CurrentAmmo--;
        GunGameplayEquipping.Instance.UpdateBasics();

        if (HeldModel != null)
        {
            AudioSource GunSound = HeldModel.GetComponent<AudioSource>();
            if (GunSound != null)
            {
                ServerSoundPlayer.Instance.PlaySound(GunSound, true);
            }
        }

        Vector3 Origin;
        Vector3 Direction;
        if (CamCondition)
        {
            Transform Cam = Camera.main.transform;
            Direction = Cam.forward;
            Origin = Cam.position + Direction * PlayerPerspective.Instance.ShootDistanceFromCam;
        }
        else
        {
            Origin = transform.position;
            Direction = transform.forward;
        }

        // All layers: players sit on Ignore Raycast
        if (Physics.Raycast(Origin, Direction, out RaycastHit Hit, CurrentGun.ShootingRange, Physics.AllLayers) && Hit.collider.gameObject != gameObject)
        {
            IDamageable Target = Hit.collider.gameObject.GetComponent<IDamageable>();
            if (Target != null)
            {
                Target.Damage(CurrentGun.WeaponDamage, 0, true);
            }
        }
    }

    public void Reload()
    {
        if (!HoldingWeapon || CurrentGun == null)
        {
            return;
        }
        CurrentGun.CurrentAmmo = CurrentGun.MaxAmmo;
        GunGameplayEquipping.Instance.UpdateBasics();
    }
}
