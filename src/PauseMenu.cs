/*
 * Opens and closes the pause menu and handles leaving a match. PauseGame refuses while another
 * interface covers the screen or the menu is already open; otherwise it unlocks the cursor and
 * marks the interface as covering. Resume undoes those steps. Quit announces the departure in chat
 * and hides the main UI, then after a two-second wait it disconnects and returns to scene 0.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using System.Collections;

public class PauseMenu : MonoBehaviourPun
{
    [SerializeField] GameObject Menu;

    public static PauseMenu Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Resume()
    {
        Menu.SetActive(false);

        MainInputController.Instance.InterfaceCovering = false;

        CursorController.LockMouse();
    }

    public void PauseGame()
    {
        // Blocks pausing while another interface holds the flag, and stops the menu from opening
        // over itself.
        if(MainInputController.Instance.InterfaceCovering)
        {
            return;
        }

        if(Menu.activeSelf == true)
        {
            return;
        }

        CursorController.UnlockMouse();

        MainInputController.Instance.InterfaceCovering = true;
        Menu.SetActive(true);
    }

    public void Quit()
    {
        ChatSystem.Instance.SendServerMessage(PlayerSaveFile.Instance.PlayerData.Username  + " left", 0);
        MainUiController.Instance.SetMainUi(false);
        StartCoroutine(LeaveGame());
    }

    IEnumerator LeaveGame()
    {
            yield return new WaitForSeconds(2);
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene(0);
            // The loading screen is started after LoadScene is called; LoadScene finishes on the
            // next frame, so this line still runs in the current scene.
            LoadingScreenManager.Instance.StartLoading(0.30f);
    }
}
