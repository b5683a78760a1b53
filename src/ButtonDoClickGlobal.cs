/*
 * Plays the shared global click sound whenever this UI element receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonDoClickGlobal : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GlobalSoundManager.Instance.ClickSound.Play();
    }
}
