/*
 * Plain serializable shapes that JsonUtility writes to a world file: the scene build index plus
 * each object's pose, kinematic flag, and resource folder and name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class WorldData
{
    public int SceneID;
    public List<SaveableObject> SavedObjects;
}

[Serializable]
public class SaveableObject
{
    public ObjectVector Position;
    public ObjectQuaternion Rotation;
    public bool IsKinematic;
    public string FolderName;
    public string ObjectName;
}
[Serializable]
public class ObjectVector
{
    public float x;
    public float y;
    public float z;
}
[Serializable]
public class ObjectQuaternion
{
    /// <summary>
    /// Holds Euler angles, not quaternion components.
    /// </summary>
    public float x;
    public float y;
    public float z;
}
