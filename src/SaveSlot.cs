/*
 * One title-screen entry for a saved world. Deleting removes its file and name and then rebuilds
 * the list; pressing loads the world and picks its scene.
 */
using UnityEngine;
using TMPro;

public class SaveSlot : MonoBehaviour
{
    private string WorldName;
    [SerializeField] private TMP_Text NameDisplay;
    public void InitializeSlot(string Name)
    {
        WorldName = Name;
        NameDisplay.text = WorldName;
    }
    public void DeleteSaveFile()
    {
        PlayerSaveFile.Instance.DeleteWorld(WorldName);
        TitleSaveLoader.Instance.RefreshSaves();
        GlobalSoundManager.Instance.ClickSound.Play();
    }
    public void OnPress()
    {
        // This must be set first, since LoadWorld reads the file named by this field.
        PlayerSaveFile.Instance.CurrentWorldToLoad = WorldName;
        WorldData NewSaves = PlayerSaveFile.Instance.LoadWorld();
        TitleController.Instance.OpenMapMenu();
        MapLoader.Instance.SetMap(NewSaves.SceneID);
    }
}
