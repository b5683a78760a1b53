/*
 * Serializable data pairing a sprite with a GameObject to spawn.
 */
using UnityEngine;

[System.Serializable]
public class SpawnableObject
{
    public Sprite SpawnSprite;
    public GameObject SpawnObject;
}
