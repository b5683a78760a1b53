/*
 * Copies PlayerHealth's current and maximum health into a slider and a text label whenever
 * UpdateHealth is called, for example showing "Health: 75/100".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisualStatsUpdates : MonoBehaviour
{
    public static VisualStatsUpdates Instance;

    [SerializeField] Slider HealthBar;
    [SerializeField] TMP_Text HealthText;
    private void Awake()
    {
        Instance = this;
    }

    public void UpdateHealth()
    {
        // The maximum is set before the value, so a new value above the old maximum is not clamped
        // by the slider.
        HealthBar.maxValue = PlayerHealth.Instance.MaxHealth;
        HealthBar.value = PlayerHealth.Instance.Health;
        HealthText.text = "Health: " + PlayerHealth.Instance.Health.ToString() + "/" + PlayerHealth.Instance.MaxHealth.ToString();
    }
}
