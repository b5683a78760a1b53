/*
 * Shows a message with an optional cancel button. Each button destroys the popup and then runs
 * OnOkay or OnCancel; this works because Unity removes the object only after the frame's updates.
 */
using UnityEngine;
using TMPro;

public class Popup : MonoBehaviour
{
    // The newest popup
    public static Popup Instance;

    public System.Action OnOkay;
    public System.Action OnCancel;

    [SerializeField] TMP_Text MessageText;
    [SerializeField] GameObject CancelButton;

    private void Awake()
    {
        Instance = this;
    }

    public void Setup(string Message, bool ShowCancel)
    {
        MessageText.text = Message;
        CancelButton.SetActive(ShowCancel);
    }

    // Called by the okay button
    public void Okay()
    {
        Destroy(gameObject);
        OnOkay?.Invoke();
    }

    // Called by the cancel button
    public void Cancel()
    {
        Destroy(gameObject);
        OnCancel?.Invoke();
    }
}
