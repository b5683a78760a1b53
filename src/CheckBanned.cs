/*
 * Holds a fixed list of banned user IDs and reports whether the saved player's UserID is among
 * them. The instance is assigned in Awake.
 */
using System.Linq;
using UnityEngine;

public class CheckBanned : MonoBehaviour
{
    public static CheckBanned Instance;

    protected readonly int[] BannedUsers = {-999, -998};
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns true only when the current save's UserID matches an entry, so PlayerSaveFile must be
    /// ready before this is called.
    /// </summary>
    public bool GetContained()
    {
        if(BannedUsers.Contains(PlayerSaveFile.Instance.PlayerData.UserID))
        {
            return true;
        }

        return false;
    }
}
