/*
 * Saves and restores the placed objects of a map. BeginDataSave raises OnDataSave so each
 * SaveableGameObject appends a snapshot to SavedObjects, writes them through
 * PlayerSaveFile.SaveWorld, then empties the list. When this client creates a room, LoadData
 * rebuilds the chosen world from its file as Photon room objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class SaveSystem : MonoBehaviourPunCallbacks
{
    public static SaveSystem instance;

    public System.Action OnDataSave;
    public List<SaveableObject> SavedObjects = new List<SaveableObject>();

    [SerializeField] private TMPro.TMP_InputField WorldNameField;
    [SerializeField] private GameObject SaveMenu;
    public bool CanSave = true;
    private void Awake()
    {
        instance = this;
    }
    public void BeginDataSave()
    {
        if (!CanSave) { PopupManager.Instance.MakePopup("Cannot save in this map!", false); return; }

        // Names must be 1 to 30 characters long; other lengths return with no message.
        if (WorldNameField.text.Length < 1 | WorldNameField.text.Length > 30) { return; }

        OnDataSave?.Invoke();

        LoadingScreenManager.Instance.StartLoading(4);
        PlayerSaveFile.Instance.SaveWorld(SavedObjects, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex, WorldNameField.text);
        OpenSaveMenu(false);
        // Cleared so the next save does not repeat these snapshots.
        SavedObjects.Clear();
    }
    public void LoadData()
    {
        if (PlayerSaveFile.Instance.PlayerData.SavedWorldNames.Contains(PlayerSaveFile.Instance.CurrentWorldToLoad))
        {
            WorldData NewSaves = PlayerSaveFile.Instance.LoadWorld();
            int AssignedObjects = NewSaves.SavedObjects.Count;

            // Respawning
            for (int i = 0; i < AssignedObjects; i++)
            {
                // The loop breaks once i passes 800, so at most 801 objects spawn; a world of 1000
                // objects restores indices 0 to 800.
                if (i > 800) { break; }

                Vector3 ObjectPos = new Vector3(NewSaves.SavedObjects[i].Position.x, NewSaves.SavedObjects[i].Position.y, NewSaves.SavedObjects[i].Position.z);
                Quaternion ObjectRot = Quaternion.Euler(NewSaves.SavedObjects[i].Rotation.x, NewSaves.SavedObjects[i].Rotation.y, NewSaves.SavedObjects[i].Rotation.z);
                GameObject Obj = PhotonNetwork.InstantiateRoomObject(NewSaves.SavedObjects[i].FolderName + "/" + NewSaves.SavedObjects[i].ObjectName, ObjectPos, ObjectRot);
                if (Obj != null)
                {
                    GrabbableObject Grabs = Obj.GetComponent<GrabbableObject>();
                    if (Grabs != null) { Grabs.SetKinematic(NewSaves.SavedObjects[i].IsKinematic); }

                    UnityEngine.AI.NavMeshAgent Nav = Obj.GetComponent<UnityEngine.AI.NavMeshAgent>();
                    // Warp places a navigation agent at the saved spot on the navmesh.
                    if (Nav != null) { Nav.Warp(ObjectPos); }
                }
            }
        }
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        // Only the room's creator spawns the saved objects, as shared room objects.
        LoadData();
    }

    public void OpenSaveMenu(bool Set)
    {
        GlobalSoundManager.Instance.ClickSound.Play();
        SaveMenu.SetActive(Set);
    }
}
