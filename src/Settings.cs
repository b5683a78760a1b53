/*
 * Settings screen that applies the saved settings at start and writes changes back. Start caps the
 * frame rate at 60 and copies sensitivity, volume, quality and resolution from PlayerData into the
 * controls and labels. It then runs SetQuality, SetVolume and SetDropDownRes so the saved values
 * take effect. Each setter is called by its control: it updates the label, applies the setting and
 * stores it in PlayerData. PcControls shows the key bindings in two chained popups.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField] TMP_Text SensitivityCount;
    [SerializeField] TMP_Text VolumeCount;
    [SerializeField] TMP_Text QualityCount;
    [SerializeField] Slider SensSlider;
    [SerializeField] Slider VolumeSlider;
    [SerializeField] Slider QualitySlider;

    [SerializeField] TMP_Dropdown ResolutionDropdown;
    // Start is called before the first frame update
    void Start()
    {
        const int FrameLimit = 60;
        Application.targetFrameRate = FrameLimit;

        ResolutionDropdown.value = PlayerSaveFile.Instance.PlayerData.Resolution;
        
        SensSlider.value = PlayerSaveFile.Instance.PlayerData.Sensitivity;
        // Sensitivity and quality are shown truncated to whole numbers, so 7.8 shows as 7. Volume
        // keeps one decimal, so 0.46 shows as 0.5.
        SensitivityCount.text = "Sensitivity: " + ((int)SensSlider.value).ToString();

        VolumeSlider.value = PlayerSaveFile.Instance.PlayerData.GameVolume;
        VolumeCount.text = "Volume: " + VolumeSlider.value.ToString("F1");

        QualitySlider.value = PlayerSaveFile.Instance.PlayerData.Quality;
        QualityCount.text = "Quality: " + ((int)QualitySlider.value).ToString();

        SetQuality();
        SetVolume();
        SetDropDownRes();
    }

    public void SetSlider()
    {
        PlayerSaveFile.Instance.SetSensitivity(SensSlider.value);
        SensitivityCount.text = "Sensitivity: " + ((int)SensSlider.value).ToString();
    }

    public void SetVolume()
    {
        PlayerSaveFile.Instance.SetSavedVolume(VolumeSlider.value);
        VolumeCount.text = "Volume: " + VolumeSlider.value.ToString("F1");
        // AudioListener.volume is read back from PlayerData, so it uses whatever value
        // SetSavedVolume stored.
        AudioListener.volume = PlayerSaveFile.Instance.PlayerData.GameVolume;
    }

    public void SetQuality()
    {
        // The slider value is truncated to an int and used as a quality level index, so 2.9
        // selects level 2.
        QualitySettings.SetQualityLevel((int)QualitySlider.value);
        PlayerSaveFile.Instance.PlayerData.Quality = (int)QualitySlider.value;
        QualityCount.text = "Quality: " + ((int)QualitySlider.value).ToString();
    }


    public void SetDropDownRes()
    {
        // Dropdown indexes 0, 1 and 2 map to 1920x1080, 1280x720 and 720x480 fullscreen. Any other
        // index changes nothing but is still saved below.
        switch(ResolutionDropdown.value)
        {
            case 0:
            Screen.SetResolution(1920, 1080, true);
            break;
            case 1:
            Screen.SetResolution(1280, 720, true);
            break;
            case 2:
            Screen.SetResolution(720, 480, true);
            break;
        }

        PlayerSaveFile.Instance.PlayerData.Resolution = ResolutionDropdown.value;
    }

    public void PcControls()
    {
        PopupManager.Instance.MakePopup("Escape - Open pause menu TAB - Open inventory G - Grab object Q - Drop object LShift - Snap object Mouse Scroll Wheel - Rotate object", false);

        // The second half of the bindings appears only after the first popup is confirmed through
        // OnOkay.
        Popup.Instance.OnOkay = () =>
        {
            PopupManager.Instance.MakePopup("X - Destroy held object R - Reload LMB - Shoot E - Interact C - Switch weapons P - Change perspective", false);
        };
    }
}
