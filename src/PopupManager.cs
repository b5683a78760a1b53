using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    [SerializeField] GameObject PopupPrefab;

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The new popup is Popup.Instance once this returns, so callers can set its actions.
    /// </summary>
    public void MakePopup(string Message, bool ShowCancel)
    {
        GameObject Clone = Instantiate(PopupPrefab);
        Clone.transform.SetParent(transform);
        Clone.transform.localPosition = Vector3.zero;
        Clone.transform.localScale = Vector3.one;

        Clone.GetComponent<Popup>().Setup(Message, ShowCancel);
    }
}
