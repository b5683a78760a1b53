/*
 * Serializable data: a named category with a sprite and its spawnable objects.
 */
using UnityEngine;

[System.Serializable]
public class SpawnableCategory
{
    public string CategoryName;
    public Sprite CategorySprite;
    public SpawnableObject[] SpawnableObjects;
}
