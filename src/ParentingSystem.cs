/*
 * Parents one networked object under another on every client. SetObjectParent sends both
 * PhotonView IDs in a buffered RPC, so clients that join later also replay it. ServerSetParent
 * looks up both views, ignores the call if either is missing, and snaps the child to the parent's
 * origin.
 */
using UnityEngine;
using Photon.Pun;

public class ParentingSystem : MonoBehaviourPun
{
    public static ParentingSystem Instance;

    void Awake()
    {
        Instance = this;
    }

    public void SetObjectParent(GameObject Clone, GameObject Parent)
    {
        // Both objects must carry a PhotonView, because only their view IDs travel over the
        // network.
        photonView.RPC("ServerSetParent", RpcTarget.AllBuffered, Clone.GetPhotonView().ViewID, Parent.GetPhotonView().ViewID);
    }

    [PunRPC]
    void ServerSetParent(int Object, int Parent)
    {
        if(PhotonView.Find(Object) == null || PhotonView.Find(Parent) == null)
        {
            return;
        }

        GameObject Child = PhotonView.Find(Object).gameObject;
        GameObject NewParent = PhotonView.Find(Parent).gameObject;

        if(Child.gameObject != null)
        {
            Child.transform.SetParent(NewParent.transform);
            // Local scale, rotation and position are reset after reparenting, so the child sits
            // exactly at the parent's pivot with the parent's orientation.
            Child.transform.localScale = Vector3.one;
            Child.transform.localRotation = Quaternion.identity;
            Child.transform.localPosition = Vector3.zero;
        }
    }
}
