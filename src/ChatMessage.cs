/*
 * Fills one chat line: the sender label gets the sender colour and a trailing colon, and the body
 * gets the message text.
 */
using UnityEngine;
using TMPro;

public class ChatMessage : MonoBehaviour
{
    [SerializeField] private TMP_Text Text;
    [SerializeField] private TMP_Text Message;

    public void SetupStuff(string Username, string Message, Color SenderColor)
    {
        this.Text.color = SenderColor;
        this.Text.text = Username + ":";
        this.Message.text = Message;
    }
}
