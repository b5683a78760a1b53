/*
 * Turns accumulated mouse input into the locally owned player's rotation: yaw turns this transform
 * and clamped pitch tilts BodyMovement. ChangeCanLook pauses this, and PlayerPerspective sets
 * MaxClamp for each view.
 */
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ExitGames.Client.Photon;

public class PlayerLook : MonoBehaviourPun
{
    public float Sensitivity = 9;
    public int MaxClamp = 30;
    protected bool CanLook = true;
    public static PlayerLook Instance;
    public Vector2 Inputs;
    [SerializeField] private Transform BodyMovement;
    private void Awake()
    {
        if (photonView.IsMine)
        {
            Instance = this;
            Sensitivity = PlayerSaveFile.Instance.PlayerData.Sensitivity;
        }
    }

    private void Update()
    {
        if (CanLook == false || photonView.IsMine == false)
        {
            return;
        }
        // Sensitivity is scaled by ten, so at 9 an input of 1 held for one second adds 90 degrees;
        // the x value keeps growing without wrapping.
        Inputs += MainInputController.Instance.MouseInputs * (Sensitivity * 10) * Time.deltaTime;
        Inputs.y = Mathf.Clamp(Inputs.y, -MaxClamp, MaxClamp);
        BodyMovement.localRotation = Quaternion.Euler(Inputs.y, 0, 0);
        transform.localRotation = Quaternion.Euler(0, Inputs.x, 0);
    }

    public void ChangeCanLook(bool Value)
    {
        CanLook = Value;
    }
}
