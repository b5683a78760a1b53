/*
 * Runs room-wide text chat over Photon. SendChatMessage checks the input box and sends an RPC to
 * every client, the sender included. Each client's GlobalChatMessage passes the message to
 * SendLocalMessage, which spawns a ChatMessage line and logs player text. Server lines, such as
 * the join notice, take the same RPC path.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using Photon.Pun;

public class ChatSystem : MonoBehaviourPunCallbacks
{
    public static ChatSystem Instance;
    private AudioSource ChatPing;
    public TMP_InputField ChatBox;
    public List<string> ChatMessageLog;

    [SerializeField] GameObject TextObject;
    public Color[] ColorList;
    [SerializeField] private Transform ChatParent;

    // Cooldown for being spammy
    private float ChatCooldown;
    /// <summary>
    /// This only ever counts down from 10, so for about the first 10 seconds of Update time this
    /// client can neither send nor show messages.
    /// </summary>
    private float RecieveCooldown = 10;

    private void Awake()
    {
        Instance = this;
        ChatPing = GetComponent<AudioSource>();
    }
    public override void OnJoinedRoom()
    {
        ChatLogMenu.Instance.RecentChats.Clear();
        StartCoroutine(JoinMessage());
    }

    public void SendChatMessage()
    {
        if (ChatBox.text.Length < 1) { return; }
        // Messages over 45 characters are refused with a popup; confirming it clears the box and
        // applies a 2 second send cooldown.
        if (ChatBox.text.Length > 45) { PopupManager.Instance.MakePopup("Message is too long!", false); Popup.Instance.OnOkay = delegate { ChatCooldown = 2; ChatBox.text = string.Empty; }; return; }
        if (ChatCooldown > 0 | RecieveCooldown > 0) { return; }
        string PushName = PlayerSaveFile.Instance.PlayerData.Username; 
        int PushID = PlayerSaveFile.Instance.PlayerData.UserID;
        // Player messages always use colour index 0 and a name such as Player(42), built from
        // Username and UserID.
        photonView.RPC("GlobalChatMessage", RpcTarget.All, ChatBox.text, 0, PushName + "(" + PushID.ToString() + ")", true);
        ChatBox.text = string.Empty;
        ChatCooldown = 3;
    }
    private void Update()
    {
        ChatCooldown -= 1 * Time.deltaTime;
        RecieveCooldown -= 1 * Time.deltaTime;
    }
    [PunRPC] private void GlobalChatMessage(string Text, int SenderColor, string PlayerName, bool SentFromPlayer = true)
    {
        if (RecieveCooldown > 0) { return; }
        SendLocalMessage(Text, SenderColor, PlayerName, SentFromPlayer);
    }
    public void SendLocalMessage(string Text, int SenderColor, string PlayerName = "", bool SentFromPlayer = true)
    {
        ChatPing.Play();
        GameObject Message = Instantiate(TextObject);
        Message.transform.SetParent(ChatParent);
        // Local scale is reset because SetParent keeps world scale by default.
        Message.transform.localScale = Vector3.one;
        ChatMessage NewMessage = Message.GetComponent<ChatMessage>();

        string SendText = Text;
        // Only player messages enter ChatMessageLog; server lines are labelled Server and are not
        // logged.
        if (SentFromPlayer) { ChatMessageLog.Add(PlayerName + ": " + SendText); NewMessage.SetupStuff(PlayerName, Text, ColorList[SenderColor]); }
        else { NewMessage.SetupStuff("Server", Text, ColorList[SenderColor]); }

        // Update the chat log
        ChatLogMenu.Instance.RecentChats = ChatMessageLog;
    }
    public void SendServerMessage(string Text, int TextNameColor)
    {
        photonView.RPC("GlobalChatMessage", RpcTarget.All, Text, TextNameColor, string.Empty, false);
    }
    IEnumerator JoinMessage()
    {
        yield return new WaitForSeconds(2);
        SendServerMessage(PlayerSaveFile.Instance.PlayerData.Username + " has joined!", 1);
    }
}
