/*
 * Adds this object to world saves. While enabled, it listens to SaveSystem's OnDataSave event.
 * When the event is raised, it appends a snapshot of its position, Euler rotation, rigidbody
 * kinematic flag, and resource folder and name to SavedObjects.
 */
using UnityEngine;

public class SaveableGameObject : MonoBehaviour
{
    private Rigidbody Rb;
    [SerializeField] private string FolderName;
    [SerializeField] private string ObjectName;
    
    private void Awake()
    {
        Rb = GetComponent<Rigidbody>();
    }
    private void OnEnable()
    {
        // SaveSystem.instance must already be set when this object is enabled.
        SaveSystem.instance.OnDataSave += SaveThis;
    }
    private void OnDisable()
    {
        SaveSystem.instance.OnDataSave -= SaveThis;
    }

    private void SaveThis()
    {
        SaveableObject Obj = new SaveableObject();
        ObjectQuaternion Rot = new ObjectQuaternion();
        ObjectVector Pos = new ObjectVector();
        Obj.Position = Pos;
        Obj.Rotation = Rot;
        Obj.Position.x = transform.position.x;
        Obj.Position.y = transform.position.y;
        Obj.Position.z = transform.position.z;

        // Without a Rigidbody the flag stays false.
        if (Rb != null)
            Obj.IsKinematic = Rb.isKinematic;

        Obj.Rotation.x = transform.rotation.eulerAngles.x;
        Obj.Rotation.y = transform.rotation.eulerAngles.y;
        Obj.Rotation.z = transform.rotation.eulerAngles.z;

        Obj.FolderName = FolderName;
        Obj.ObjectName = ObjectName;
        SaveSystem.instance.SavedObjects.Add(Obj);
    }
}
