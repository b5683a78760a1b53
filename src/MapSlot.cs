using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class MapSlot : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] Image MapImage;
    [SerializeField] TMP_Text MapName;
    MapClass MyMap;

    public void OnPointerClick(PointerEventData eventData)
    {
        GlobalSoundManager.Instance.ClickSound.Play();
        // A map picked from the list is the plain map, not a saved world pressed before.
        PlayerSaveFile.Instance.CurrentWorldToLoad = string.Empty;
        MapLoader.Instance.SetMap(MyMap.SceneCount);
    }

    public void Set(MapClass Map)
    {
        MyMap = Map;
        MapImage.sprite = Map.MapImage;
        MapName.text = Map.MapName;
    }
}
