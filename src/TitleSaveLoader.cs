/*
 * Rebuilds the title screen's list of saved worlds, with one SaveSlot per name in
 * PlayerData.SavedWorldNames.
 */
using UnityEngine;

public class TitleSaveLoader : MonoBehaviour
{
    public static TitleSaveLoader Instance;
    [SerializeField] private Transform SaveParent;
    [SerializeField] private GameObject SaveSlot;

    private void Awake()
    {
        Instance = this;
    }
    public void RefreshSaves()
    {
        // Clear saves
        for (int i = 0; i < SaveParent.childCount; i++) { Destroy(SaveParent.GetChild(i).gameObject); }

        // Save new saves
        foreach (string Save in PlayerSaveFile.Instance.PlayerData.SavedWorldNames)
        {
            // Old slots are destroyed only at the end of the frame, so for this frame they sit
            // beside the new ones under SaveParent.
            GameObject NewSaveSlot = Instantiate(this.SaveSlot);
            NewSaveSlot.transform.SetParent(SaveParent);
            NewSaveSlot.transform.localScale = Vector3.one;
            NewSaveSlot.GetComponent<SaveSlot>().InitializeSlot(Save);
        }
    }
}
