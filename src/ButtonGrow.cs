/*
 * Scales a UI element toward 1.3 times its rest scale while the pointer hovers over it, and back
 * toward the rest scale otherwise. The pointer callbacks only set the hover flag, and Update does
 * the easing every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonGrow : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler
{
    /// <summary>
    /// Rest scale, read in Awake and replaceable through ForceSetSize.
    /// </summary>
    Vector3 Orig;
    bool Hoverred;
    void Awake()
    {
        Orig = transform.localScale;
        Hoverred = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Hoverred = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hoverred = false;
    }

    public void ForceSetSize(Vector3 Orig)
    {
        this.Orig = Orig;
    }
    void Update()
    {
        if (Hoverred)
        {
            // Using deltaTime as the Lerp factor closes about 1.7% of the remaining gap per frame
            // at 60 fps, so the growth eases out instead of snapping.
            transform.localScale = Vector3.Lerp(transform.localScale, Orig * 1.3f,1f*Time.deltaTime);
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Orig, 1f*Time.deltaTime);
        }
    }

    private void OnDisable()
    {
        Hoverred = false;
        transform.localScale = Vector3.one;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Snaps to unit scale on press; Update then eases back toward the current target.
        transform.localScale = Vector3.one;
    }
}
