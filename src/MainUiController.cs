/*
 * Gives other scripts one static point to show or hide the main in-game UI object. Instance is
 * assigned in Awake and can only be set from inside this class.
 */
using UnityEngine;

public class MainUiController : MonoBehaviour
{
    public static MainUiController Instance { get; private set; }
    [SerializeField] GameObject MainUI;
    void Awake()
    {
        Instance = this;
    }

    public void SetMainUi(bool Tog)
    {
        MainUI.SetActive(Tog);
    }
}
