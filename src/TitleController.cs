/*
 * Switches between the nine title-screen panels. Each Open method first calls DisableAll and then
 * turns on one panel, so exactly one panel is visible afterward. Some Open methods also refresh
 * that panel's contents through its manager's Instance. The class also unlocks the cursor, shows
 * the version, starts the title music and plays click sounds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class TitleController : MonoBehaviour
{
    public static TitleController Instance;

    public AudioSource Click;
    public AudioClip ClickSound;
    [SerializeField] TMP_Text VersionText;
    [SerializeField] GameObject TitleMenu;
    [SerializeField] GameObject MapMenu;
    [SerializeField] GameObject ShopMenu;
    [SerializeField] GameObject GunSetup;
    [SerializeField] GameObject VanitySetup;
    [SerializeField] GameObject SavedWorlds;
    [SerializeField] GameObject Options;
    [SerializeField] GameObject RecentChatLog;
    [SerializeField] GameObject ServerMenu;
    private void Awake()
    {
        Instance = this;
        // Unlocked in Awake so that the cursor is free before any menu is used.
        CursorController.UnlockMouse();
    }
    private void Start()
    {
        VersionText.text = "Ver: " + Application.version;
        // The application quits at once if the company name in the player settings is not the
        // expected value.
        if (Application.companyName != "NorriFen")
        {
            Application.Quit();
        }
        // The flag is set before the title theme starts playing.
        GlobalSoundManager.Instance.TitlePlaying = true;
        GlobalSoundManager.Instance.TitleTheme.Play();
    }
    public void ClickSoundPlay()
    {

        Click.PlayOneShot(ClickSound);
    }

    public void OpenMapMenu()
    {
        // The map list is loaded before the panels are switched.
        MapLoader.Instance.LoadMapList();
        DisableAll();
        MapMenu.SetActive(true);
    }

    public void OpenShop()
    {
        DisableAll();
        ShopMenu.SetActive(true);
    }
    public void OpenTitleMenu()
    {
        DisableAll();
        TitleMenu.SetActive(true);
    }

    public void OpenGunSetup()
    {
        DisableAll();
        GunSetup.SetActive(true);
        // The panel is turned on first, then its list is reloaded.
        GunSetupManager.Instance.ReloadList();
    }

    public void OpenVanitySetup()
    {
        DisableAll();
        VanitySetup.SetActive(true);
        VanitySetupManager.Instance.UpdateList();
    }

    public void OpenSaves()
    {
        DisableAll();
        SavedWorlds.SetActive(true);
        TitleSaveLoader.Instance.RefreshSaves();
    }

    public void OpenSettings()
    {
        DisableAll();
        Options.SetActive(true);
    }

    public void OpenRecentChatLog()
    {
        DisableAll();
        RecentChatLog.SetActive(true);
    }

    public void OpenServers()
    {
        DisableAll();
        ServerMenu.SetActive(true);
    }
    /// <summary>
    /// Every Open method calls this, so a new panel must also be added here or it will stay visible
    /// when another panel opens.
    /// </summary>
    public void DisableAll()
    {
        TitleMenu.SetActive(false);
        MapMenu.SetActive(false);
        ShopMenu.SetActive(false);
        GunSetup.SetActive(false);
        VanitySetup.SetActive(false);
        SavedWorlds.SetActive(false);
        Options.SetActive(false);
        RecentChatLog.SetActive(false);
        ServerMenu.SetActive(false);
    }
}
