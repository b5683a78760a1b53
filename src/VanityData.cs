/*
 * Keeps a single scene-surviving copy of the cosmetic stat and sprite arrays; a later copy
 * destroys itself in Awake.
 */
using UnityEngine;

public class VanityData : MonoBehaviour
{
    public static VanityData Instance;

    // Index = cosmetic ID
    public VanityStat[] VanityIds;
    public Sprite[] VanitySprites;

    private void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
