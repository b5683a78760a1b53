/*
 * Raycasts 8 units from the main camera along its view to find an Iinteractable. Each frame, the
 * owning player's copy records whether one is in sight. InteractOther calls Interact on the hit
 * object unless the player is dead.
 */
using UnityEngine;
using Photon.Pun;

public class PlayerInteraction : MonoBehaviourPun
{
    public bool InteractionDetected;
    public static PlayerInteraction Instance;
    private void Awake()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        // Only the locally owned copy becomes Instance, so other players' copies never overwrite
        // it.
        Instance = this;
    }

    public void InteractOther()
    {
        if (PlayerHealth.Instance.Dead == true)
        {
            return;
        }
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit Hit, 8))
        {
            Iinteractable A = Hit.collider.gameObject.GetComponent<Iinteractable>();
            if (A != null)
            {
                A.Interact();
            }
        }
    }
    void Update()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit Hit, 8) && Hit.collider.gameObject.GetComponent<Iinteractable>() != null)
        {
            InteractionDetected = true;
            return;
        }
        InteractionDetected = false;
    }
}
