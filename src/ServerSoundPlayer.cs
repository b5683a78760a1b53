/*
 * Plays a networked AudioSource on other clients. PlaySound sends the sound object's PhotonView ID
 * either to every player or, when LimitToNear is set, only to the players NetGetNearby reports
 * within LimitSound of the sound. Each receiver finds the object and plays its AudioSource.
 */
using UnityEngine;
using Photon.Pun;

public class ServerSoundPlayer : MonoBehaviourPun
{
    public static ServerSoundPlayer Instance;

    [SerializeField] NetGetNearby Proximity;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The AudioSource's GameObject must have a PhotonView, since only its view ID is sent.
    /// </summary>
    public void PlaySound(AudioSource Sound, bool LimitToNear = false, float LimitSound = 35)
    {
        if(LimitToNear)
        {
            // Sends one targeted RPC per nearby player. The RpcTarget.All branch below also
            // includes the sending client.
            foreach(Photon.Realtime.Player player in Proximity.GetNearbyUsers(Sound.gameObject.transform.position, LimitSound))
            {
                photonView.RPC("NetworkedNoise", player, Sound.gameObject.GetPhotonView().ViewID);
            }
        }
        else
        {
            photonView.RPC("NetworkedNoise", RpcTarget.All, Sound.gameObject.GetPhotonView().ViewID);
        }
          
    }

    [PunRPC]
    void NetworkedNoise(int ObjectID)
    {
        // Ignores IDs with no view on this client, for example an object destroyed before the RPC
        // arrived.
        if(PhotonView.Find(ObjectID) != null)
        {
            GameObject GameObject = PhotonView.Find(ObjectID).gameObject;

            if (GameObject != null)
            {
                GameObject.GetComponent<AudioSource>().Play();
            }
        }
    }
}
