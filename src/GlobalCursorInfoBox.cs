using UnityEngine;
using TMPro;

public class GlobalCursorInfoBox : MonoBehaviour
{
    public static GlobalCursorInfoBox Instance;

    [SerializeField] GameObject Box;
    [SerializeField] TMP_Text BoxText;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowBox(string Text)
    {
        BoxText.text = Text;
        Box.SetActive(true);
    }

    public void HideBox()
    {
        Box.SetActive(false);
    }
}
