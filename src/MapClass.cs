/*
 * Serializable map entry holding a name, a preview sprite and a scene count that defaults to 2.
 */
using UnityEngine;

[System.Serializable]
public class MapClass
{
    public string MapName;
    public Sprite MapImage;
    public int SceneCount = 2;

}
