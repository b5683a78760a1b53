using UnityEngine;
using Photon.Pun;

public class GrabbableObject : MonoBehaviourPun
{
    public bool Grabbed;
    private Rigidbody Rb;

    private void Awake()
    {
        Rb = GetComponent<Rigidbody>();
    }

    public void InitializeThis()
    {
        SetGrabbed(false, false);
    }

    public void SetGrabbed(bool Grabbed, bool Kinematic)
    {
        photonView.RPC("NetSetGrabbed", RpcTarget.AllBuffered, Grabbed, Kinematic);
    }

    public void SetKinematic(bool Kinematic)
    {
        photonView.RPC("NetSetKinematic", RpcTarget.AllBuffered, Kinematic);
    }

    [PunRPC]
    void NetSetGrabbed(bool IsGrabbed, bool Kinematic)
    {
        Grabbed = IsGrabbed;
        if (Rb != null)
        {
            Rb.isKinematic = Kinematic;
        }
    }

    [PunRPC]
    void NetSetKinematic(bool Kinematic)
    {
        if (Rb != null)
        {
            Rb.isKinematic = Kinematic;
        }
    }
}
