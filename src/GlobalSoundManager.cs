using UnityEngine;

public class GlobalSoundManager : MonoBehaviour
{
    public static GlobalSoundManager Instance;

    public AudioSource ClickSound;
    public AudioSource ClickSound2;
    public AudioSource TitleTheme;

    public bool TitlePlaying;

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
