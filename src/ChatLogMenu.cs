using System.Collections.Generic;
using UnityEngine;

public class ChatLogMenu : MonoBehaviour
{
    public static ChatLogMenu Instance;

    // The last game's chat lines, shown on the title's chat log
    public List<string> RecentChats = new List<string>();

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
