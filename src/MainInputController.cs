using UnityEngine;

public class MainInputController : MonoBehaviour
{
    public static MainInputController Instance;

    public bool InterfaceCovering;
    public Vector2 MouseInputs;
    public Vector3 MovementInputs;
    public bool JumpButton;

    [SerializeField] GameObject SpawnMenu;

    void Awake()
    {
        Instance = this;
    }

    public void OpenSpawnMenu(bool Open)
    {
        SpawnMenu.SetActive(Open);
        InterfaceCovering = Open;

        if (Open)
        {
            CursorController.UnlockMouse();
        }
        else
        {
            CursorController.LockMouse();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseMenu.Instance.PauseGame();
        }

        // The creative menu does not open over the pause menu
        if (Input.GetKeyDown(KeyCode.Tab) && (SpawnMenu.activeSelf || !InterfaceCovering))
        {
            OpenSpawnMenu(!SpawnMenu.activeSelf);
        }

        if (InterfaceCovering)
        {
            MouseInputs = Vector2.zero;
            MovementInputs = Vector3.zero;
            JumpButton = false;
            return;
        }

        MovementInputs = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        MouseInputs = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        JumpButton = Input.GetKey(KeyCode.Space);

        // No player before the room is joined
        if (PlayerHealth.Instance == null)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            PlayerObjectGrab.Instance.GrabItem();
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            PlayerObjectGrab.Instance.DropItem();
        }
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            PlayerObjectGrab.Instance.SnapIntoPlace();
        }
        if (Input.mouseScrollDelta != Vector2.zero)
        {
            PlayerObjectGrab.Instance.RotateHeld(Input.mouseScrollDelta);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            PlayerObjectGrab.Instance.DeleteItem();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            PlayerGunManager.Instance.Reload();
        }
        if (Input.GetMouseButtonDown(0))
        {
            PlayerGunManager.Instance.Shoot();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            PlayerInteraction.Instance.InteractOther();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            GunGameplayEquipping.Instance.ChangeWeapon();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            PlayerPerspective.Instance.ChangePerspectiveUsual();
        }
    }
}
