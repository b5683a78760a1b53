/*
 * Finds the Photon owners of nearby players by overlapping a sphere and keeping colliders whose
 * own GameObject has an IGetKillerName component.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;

public class NetGetNearby : MonoBehaviourPun
{
    public List<Player> GetNearbyUsers()
    {
        // Radius 40 around this object; the overload below takes any centre and defaults to 50.
        Collider[] DiedCollider = Physics.OverlapSphere(transform.position, 40);

        int TotalObjects = DiedCollider.Length;

        List<Player> NearbyUsers = new List<Player>();
        for (int i = 0; i < TotalObjects; i++)
        {
            // Each matching collider adds one entry, so an object with two such colliders lists
            // its owner twice.
            if (DiedCollider[i].gameObject.GetComponent<IGetKillerName>() != null) 
                NearbyUsers.Add(DiedCollider[i].gameObject.GetPhotonView().Owner);
        }

        return NearbyUsers;
    }
    public List<Player> GetNearbyUsers(Vector3 Position, float Range = 50)
    {
        Collider[] DiedCollider = Physics.OverlapSphere(Position, Range);

        int TotalObjects = DiedCollider.Length;

        List<Player> NearbyUsers = new List<Player>();
        for (int i = 0; i < TotalObjects; i++)
        {
            if (DiedCollider[i].gameObject.GetComponent<IGetKillerName>() != null)
                NearbyUsers.Add(DiedCollider[i].gameObject.GetPhotonView().Owner);
        }

        return NearbyUsers;
    }
}
