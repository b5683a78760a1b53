/*
 * Handles first-time sign-up. On start, a player whose save is not yet created sees a popup whose
 * OK button opens the sign-up canvas. SignUp rejects names that contain any blocked substring or
 * fall outside 2 to 21 characters. It then generates a random numeric ID, stores Created, UserID
 * and Username in the save data, and shows the ID. Confirming that popup hides the canvas and
 * starts the connection attempt.
 */
using UnityEngine;
using TMPro;

public class PlayerSignSystem : MonoBehaviour
{
    [SerializeField] TMP_InputField Username;

    [SerializeField] GameObject SignupCanvas;

    public string[] InappropriateNames;

    public string[] StealProofNames;

    void Start()
    {
        if(!PlayerSaveFile.Instance.PlayerData.Created)
        {
            PopupManager.Instance.MakePopup("You seem to be new here! Enter a username and you will recieve a unique ID!", false);
            Popup.Instance.OnOkay = () => 
            {
                SignupCanvas.SetActive(true);
            };
        }
    }

    public void SignUp()
    {
        foreach (string content in InappropriateNames)
        {
            // Contains is a case-sensitive substring test, so an entry matches anywhere inside the
            // name, but not with different letter case.
            if (Username.text.Contains(content))
            {
                PopupManager.Instance.MakePopup("Name is inappropriate", false);
                return;
            }
        }

        //Stop steal account
        foreach (string content in StealProofNames)
        {
            if (Username.text.Contains(content))
            {
                PopupManager.Instance.MakePopup("Name can not reference or impersonate the game creator.", false);
                return;
            }
        }

        //Check username length
        const int NameMinLength = 2;
        const int NameMaxLength = 21;

        // Length counts UTF-16 characters, so a 2-character name passes and a 22-character name is
        // refused.
        if (Username.text.Length < NameMinLength)
        {
            PopupManager.Instance.MakePopup("Name too short.", false);
            return;
        }
        if (Username.text.Length > NameMaxLength)
        {
            PopupManager.Instance.MakePopup("Name too long.", false);
            return;
        }

        //Generate user id
        const int IDMaxLength = 999999999;
        const int IDMinLength = 1;

        // Random.Range with ints excludes the upper bound, so IDs run from 1 to 999999998.
        int ID = Random.Range(IDMinLength, IDMaxLength);

        //Save info to file
        PlayerSaveFile.Instance.PlayerData.Created = true;
        PlayerSaveFile.Instance.PlayerData.UserID = ID;
        PlayerSaveFile.Instance.PlayerData.Username = Username.text;

        //Tell user this worked
        PopupManager.Instance.MakePopup("Your username has been made! Here is your ID: " + ID.ToString(), false);

        // Replaces the OnOkay callback, so connecting waits until the player dismisses the ID
        // popup.
        Popup.Instance.OnOkay = () => 
        {
            SignupCanvas.SetActive(false);
            //Attempt to connect
            TitleServerSetup.instance.TryConnect();
        };

    }

}
