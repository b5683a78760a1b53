/*
 * Switches the locally owned player between three camera views: 1 is first person, 2 is third
 * person from behind, and 3 is third person facing the front. It also adjusts the settings that
 * depend on the view: the pitch limit in PlayerLook, ShootDistanceFromCam, PlayerGunManager's
 * CamCondition, and whether the listed body meshes are drawn or only cast shadows. Other players'
 * copies have all three cameras turned off.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPerspective : Photon.Pun.MonoBehaviourPun
{
    [SerializeField] private GameObject ThirdPersonCam, FirstPerson, ThirdPersonFrontCam;
    /// <summary>
    /// Starts at 2, the view that Start applies.
    /// </summary>
    private byte CurrentPerspective = 2;
    public static PlayerPerspective Instance;
    public float ShootDistanceFromCam;
    public List<MeshRenderer> ObjectsToHide;
    public List<SkinnedMeshRenderer> SkinnedObjectsToHide;
    private void Awake()
    {
        if (photonView.IsMine)
        {
            Instance = this;
        }
        else
        {
            ThirdPersonCam.SetActive(false);
            FirstPerson.SetActive(false);
            ThirdPersonFrontCam.SetActive(false);
        }
    }
    private void Start()
    {
        SetPerspective(CurrentPerspective);
    }

    public void WhenDying()
    {
        // CurrentPerspective is left unchanged, so WhenRespawning can restore the chosen view.
        SetPerspective(2);
    }

    public void WhenRespawning()
    {
        // On respawn, players not in the default third-person view return to the view they had.
        if (CurrentPerspective != 2)
        {
            SetPerspective(CurrentPerspective);
        }
    }
    public void ChangePerspectiveUsual()
    {
        if (PlayerHealth.Instance.Dead == true)
        {
            return;
        }
        if (!photonView.IsMine)
        {
            return;
        }
        // Cycles 1 to 2 to 3 and back to 1; any other value also goes to 1.
        if (CurrentPerspective == 1)
        {
            CurrentPerspective = 2;
        }
        else if (CurrentPerspective == 2)
        {
            CurrentPerspective = 3;
        }
        else
        {
            CurrentPerspective = 1;
        }
        SetPerspective(CurrentPerspective);
    }

    public void SetPerspective(byte Number = 1)
    {
        if (!photonView.IsMine)
        {
            return;
        }
        UnityEngine.Rendering.ShadowCastingMode Condi = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
        // All cameras and per-view values are reset first, so only the chosen view's settings
        // remain.
        ThirdPersonCam.SetActive(false);
        ThirdPersonFrontCam.SetActive(false);
        FirstPerson.SetActive(false);
        ShootDistanceFromCam = 2.5f;
        PlayerGunManager.Instance.CamCondition = true;
        if (Number == 1)
        {
            FirstPerson.SetActive(true);
            ShootDistanceFromCam = 0.4f;
            PlayerLook.Instance.MaxClamp = 65;
            // ShadowsOnly hides the body meshes from the first-person camera while they still cast
            // shadows.
            Condi = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
        }
        else if (Number == 2)
        {
            ThirdPersonCam.SetActive(true);
            PlayerLook.Instance.MaxClamp = 30;
            Condi = UnityEngine.Rendering.ShadowCastingMode.On;
        }
        else
        {
            // Any number other than 1 or 2 selects the front view.
            ThirdPersonFrontCam.SetActive(true);
            PlayerLook.Instance.MaxClamp = 30;
            Condi = UnityEngine.Rendering.ShadowCastingMode.On;
            PlayerGunManager.Instance.CamCondition = false;
        }
        foreach (MeshRenderer A in ObjectsToHide)
        {
            A.shadowCastingMode = Condi;
        }
        foreach (SkinnedMeshRenderer A in SkinnedObjectsToHide)
        {
            A.shadowCastingMode = Condi;
        }
    }
}
