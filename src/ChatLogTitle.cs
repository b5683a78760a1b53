/*
 * On start, fills a UI container with one text row per entry in the chat log menu's recent chats
 * list, in list order. If that list is null, no rows are created.
 */
using UnityEngine;
using TMPro;

public class ChatLogTitle : MonoBehaviour
{
    [SerializeField] GameObject TextObject;
    [SerializeField] Transform Parent;
    // Start is called before the first frame update
    void Start()
    {
        LoadChatLogs();
    }

    void LoadChatLogs()
    {
        if(ChatLogMenu.Instance.RecentChats == null)
        {
            return;
        }
        for(var counter = 0; counter < ChatLogMenu.Instance.RecentChats.Count; counter++)
        {
            GameObject Clone = Instantiate(TextObject);
            Clone.transform.SetParent(Parent);
            // The scale is reset after reparenting because SetParent keeps the world scale, which
            // would otherwise rescale the row to offset the parent's scale.
            Clone.transform.localScale = Vector3.one;

            Clone.GetComponent<TMP_Text>().text = ChatLogMenu.Instance.RecentChats[counter];
        }
    }
}
