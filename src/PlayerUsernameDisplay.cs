/*
 * Shows a player's name and rank above them. The owner fills both in Start, and Photon
 * serialization sends them to other clients, which update the label and the rank sprite.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerUsernameDisplay : MonoBehaviourPun, IPunObservable
{
    private string NameDisplay;
    private int CurrentRank;

    [SerializeField] private TMP_Text NameText;
    [SerializeField] private Image RankImage;
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsReading)
        {
            // Read in the same order they are written below: name, then rank.
            NameDisplay = (string)stream.ReceiveNext();
            CurrentRank = (int)stream.ReceiveNext();
            if (NameText.text != NameDisplay) NameText.text = NameDisplay;
            // Only the first rank within RankImages' bounds is shown, since the sprite is set only
            // while the image is still hidden.
            if (!RankImage.gameObject.activeSelf && CurrentRank >= 0 && CurrentRank < RankImages.Length)
            {
                RankImage.gameObject.SetActive(true);
                RankImage.sprite = RankImages[CurrentRank];
            }
        }
        if (stream.IsWriting)
        {
            stream.SendNext(NameDisplay);
            stream.SendNext(CurrentRank);
        }
    }
    private void Start()
    {
        if (photonView.IsMine)
        {
            CurrentRank = PlayerSaveFile.Instance.PlayerData.Rank;
            NameText.gameObject.SetActive(false);
            NameDisplay = PlayerSaveFile.Instance.PlayerData.Username + " (" + PlayerSaveFile.Instance.PlayerData.UserID + ")";
        }
    }

    public Sprite[] RankImages;
}
