/*
 * Lets the locally owned player pick up a free GrabbableObject within 8 units of the main camera,
 * take network ownership of it, and hold it at HoldingSpot. The hold ends when the object is
 * dropped, snapped to the grid, destroyed, or the player dies. GrabItem starts a hold through
 * TryGrabObject. Update moves the held object each frame and drops it if ownership has not arrived
 * within two seconds. DetectGrabbable tells other code whether a free grabbable is in sight.
 */
using Photon.Pun;
using UnityEngine;

public class PlayerObjectGrab : MonoBehaviourPun
{
    public static PlayerObjectGrab Instance;
    GameObject GrabbedObject;
    Rigidbody GrabbedRB;
    public bool CurrentObjectGrabbed;
    bool PosCopy = true;
    /// <summary>
    /// Seconds left for ownership of the held object to reach this client before the hold is given
    /// up.
    /// </summary>
    float NotMineTimeLimit;
    [SerializeField] private Transform RayShooter, HoldingSpot;
    public bool DetectGrabbable;
    private void Awake()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        Instance = this;
    }

    private void OnEnable()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        // Subscribing here and unsubscribing in OnDisable makes a death while holding drop the
        // object.
        PlayerHealth.Instance.OnDeath += OnKilled;
    }

    private void OnDisable()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        PlayerHealth.Instance.OnDeath -= OnKilled;
    }
    public bool TryGrabObject()
    {
        if (!photonView.IsMine)
        {
            return false;
        }
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit Hit, 8) && Hit.collider != null && Hit.collider.gameObject != null)
        {
            GrabbableObject A = Hit.collider.gameObject.GetComponent<GrabbableObject>();
            if (A != null && !A.Grabbed)
            {
                GrabbedRB = A.gameObject.GetComponent<Rigidbody>();
                GrabbedObject = A.gameObject;
                // Ownership is only requested here and may arrive later, which Update waits for.
                GrabbedObject.GetPhotonView().TransferOwnership(PhotonNetwork.LocalPlayer);
                A.SetGrabbed(true, true);
                return true;
            }
        }
        return false;
    }

    public void GrabItem()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        Debug.Log("Attempt Grab");
        if (TryGrabObject() == true)
        {
            NotMineTimeLimit = 2f;
            PosCopy = true;
            CurrentObjectGrabbed = true;
        }
    }
    public void DropItem(bool ForceKinematic = false)
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (CurrentObjectGrabbed == true)
        {
            // ForceKinematic is true only when called from SnapIntoPlace.
            GrabbedObject.GetComponent<GrabbableObject>().SetGrabbed(false, ForceKinematic);
            GrabbedRB = null;
            GrabbedObject = null;
            CurrentObjectGrabbed = false;
        }
    }
    public void DeleteItem()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (CurrentObjectGrabbed == true)
        {
            GrabbedRB = null;
            // The object is destroyed over the network without SetGrabbed(false) being called
            // first.
            PhotonNetwork.Destroy(GrabbedObject);
            CurrentObjectGrabbed = false;
            GrabbedObject = null;
        }
    }
    public void SnapIntoPlace()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (CurrentObjectGrabbed == true)
        {
            PosCopy = false;
            // Position and rotation are snapped before DropItem, so the released object stays at
            // the grid spot.
            GrabbedObject.transform.position = Grid.SnapIntoPlaceInt(GrabbedObject.transform.position);
            GrabbedObject.transform.rotation = Grid.SnapIntoRotation(GrabbedObject.transform.rotation);
            DropItem(true);
        }
    }

    public void OnKilled()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        DropItem();
    }

    void Update()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (CurrentObjectGrabbed == true && PosCopy)
        {
            // The position is copied rather than parented, so the object follows HoldingSpot only
            // while this Update runs.
            GrabbedObject.transform.position = HoldingSpot.position;
            if (!GrabbedObject.GetPhotonView().IsMine)
            {
                // If ownership never arrives, the countdown from 2 reaches zero after about two
                // seconds and the object is dropped.
                NotMineTimeLimit -= 1 * Time.deltaTime;
                if (NotMineTimeLimit <= 0)
                {
                    NotMineTimeLimit = 2f;
                    DropItem();
                }
            }
        }
        // This check only runs while nothing is held, so DetectGrabbable stays false during a
        // hold.
        if (CurrentObjectGrabbed == false && Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit Hit, 8) && Hit.collider != null && Hit.collider.gameObject != null)
        {
            GrabbableObject A = Hit.collider.gameObject.GetComponent<GrabbableObject>();
            if (A != null && !A.Grabbed)
            {
                DetectGrabbable = true;
                return;
            }
        }
        DetectGrabbable = false;
        Debug.DrawRay(RayShooter.position, RayShooter.forward * 8, Color.green);
    }
    public void RotateHeld(Vector2 Delta)
    {
        if (!photonView.IsMine)
        {
            return;
        }
        if (GrabbedObject != null)
        {
            // Delta becomes an Euler rotation with z = 0, at 100 degrees per second per unit of
            // Delta.
            GrabbedObject.transform.Rotate(Delta * 100 * Time.deltaTime);
        }
    }

    public Transform GetSpawnSpot()
    {
        return HoldingSpot.transform;
    }
}
