/*
 * Holds the icon, name and colour for each rank and draws the player's rank panel at start. The
 * save's Rank value is used directly as an index into Ranks, so Ranks needs an entry for every
 * rank a save can hold. The XP bar and its text show CurrentXP against MaxXP.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Serializable so that the Ranks array on RankAssets can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class RankClass
{
    public Sprite RankIcon;
    public string RankName;
    public Color RankColor;
    
}

public class RankAssets : MonoBehaviour
{
    public static RankAssets Instance;

    public RankClass[] Ranks;

    [SerializeField] TMP_Text RankText;
    [SerializeField] TMP_Text CurrentMaxDisplay;
    [SerializeField] Slider ExperienceBar;
    [SerializeField] Image RankImage;
    [SerializeField] Image BarImage;

    void Start()
    {
        // maxValue is set before value, so the slider does not clamp CurrentXP against the old
        // maximum.
        ExperienceBar.maxValue = PlayerSaveFile.Instance.PlayerData.MaxXP;
        ExperienceBar.value = PlayerSaveFile.Instance.PlayerData.CurrentXP;
        CurrentMaxDisplay.text = PlayerSaveFile.Instance.PlayerData.CurrentXP.ToString() + "/" + PlayerSaveFile.Instance.PlayerData.MaxXP.ToString();
        RankText.text = "Rank: " + Ranks[PlayerSaveFile.Instance.PlayerData.Rank].RankName;
        RankImage.sprite = Ranks[PlayerSaveFile.Instance.PlayerData.Rank].RankIcon;
        BarImage.color = Ranks[PlayerSaveFile.Instance.PlayerData.Rank].RankColor;
    }

    void Awake()
    {
        Instance = this;
    }

}
