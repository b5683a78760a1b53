/*
 * A creative-menu button. SetSpawnButtonSlot stores a spawnable object and shows its sprite, and a
 * click passes that stored object to CreativeMenuManager.SpawnObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpawnItemSlot : MonoBehaviour, IPointerClickHandler
{
    SpawnableObject SpawnableObjectInfo;

    [SerializeField] Image MainImage;
    public void OnPointerClick(PointerEventData eventData)
    {
        CreativeMenuManager.instance.SpawnObject(SpawnableObjectInfo);
    }

    public void SetSpawnButtonSlot(SpawnableObject Item)
    {
        SpawnableObjectInfo = Item;
        MainImage.sprite = Item.SpawnSprite;
    }
}
