using UnityEngine;
using TMPro;

public class CurrencyUpdater : MonoBehaviour
{
    public static CurrencyUpdater Instance;

    [SerializeField] TMP_Text MoneyText;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UpdateCurrency();
    }

    public void UpdateCurrency()
    {
        MoneyText.text = PlayerSaveFile.Instance.PlayerData.Money.ToString() + "$";
    }
}
