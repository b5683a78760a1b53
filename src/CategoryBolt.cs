/*
 * One category button in the creative spawn menu. SetInfo stores the category and shows its icon,
 * and a click asks the menu manager to list that category's objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CategoryBolt : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set only by SetInfo and stays null until then.
    /// </summary>
    SpawnableCategory ThisCategory;
    [SerializeField] Image SlotIcon;

    public void OnPointerClick(PointerEventData eventData)
    {
        CreativeMenuManager.instance.LoadObjectList(ThisCategory);
    }

    public void SetInfo(SpawnableCategory C)
    {
        ThisCategory = C;
        SlotIcon.sprite = C.CategorySprite;
    }
}
