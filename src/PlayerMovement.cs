/*
 * Moves the locally owned player with a CharacterController. Input is turned into local space for
 * walking, a box check finds the ground, and a jump impulse decays while gravity pulls the player
 * down when airborne.
 */
using UnityEngine;

public class PlayerMovement : Photon.Pun.MonoBehaviourPun
{
    public int WalkSpeed = 6;
    Vector3 MovementInput;
    CharacterController characterController;
    PlayerAnimatorController playerAnimatorController;
    float FallVelocity;
    float JumpingPower;
    /// <summary>
    /// Starts at 1, so a jump is refused for the first second after spawning.
    /// </summary>
    float JumpCool = 1;
    const byte FixedJumpPower = 8;
    protected bool CanMove = true;
    public static PlayerMovement Instance;

    [SerializeField] private Transform GroundDetection;
    [SerializeField] private LayerMask JumpMask;
    private bool IsGrounded;
    private void Awake()
    {
        characterController = GetComponent<CharacterController>();
        playerAnimatorController = GetComponent<PlayerAnimatorController>();
        if (!photonView.IsMine)
        {
            return;
        }
        Instance = this;
    }
    void Update()
    {
        if (CanMove == false || photonView.IsMine == false)
        {
            return;
        }
        MovementInput = MainInputController.Instance.MovementInputs;
        if (playerAnimatorController != null)
        {
            // At full input with WalkSpeed 6 this gives 1 / 2 * (6 / 3.2) = 0.9375; dividing by a
            // float keeps the int speed from truncating.
            playerAnimatorController.SetWalkFloat(MovementInput.normalized.magnitude /2 * (WalkSpeed / 3.2f));
        }
        MovementInput = transform.TransformDirection(MovementInput.normalized);
        characterController.Move(MovementInput * WalkSpeed * Time.deltaTime);

        IsGrounded = Physics.CheckBox(GroundDetection.position, new Vector3(0.4f, 0.1f, 0.4f), Quaternion.identity, JumpMask);
        if (IsGrounded == true)
        {
            // Resetting to 0.5 gives a small starting fall speed the moment the player leaves the
            // ground.
            FallVelocity = 0.5f;
            if (MainInputController.Instance.JumpButton == true && JumpCool <= 0)
            {
                JumpingPower = FixedJumpPower;
                JumpCool = 0.3f;
            }
        }
        else
        {
            FallVelocity = Mathf.Clamp(FallVelocity + 15 * Time.deltaTime, 0, 25);
            characterController.Move(Vector3.down * FallVelocity * Time.deltaTime);
        }
        if (JumpingPower > 0)
        {
            characterController.Move(Vector3.up  * JumpingPower * Time.deltaTime);
            // From 8 the power drops by 14 per second, so it lasts about 0.57 seconds and lifts at
            // most about 8 * 8 / (2 * 14) ≈ 2.3 units, less once falling starts.
            JumpingPower -= 14 * Time.deltaTime;
        }
        JumpCool -= 1 * Time.deltaTime;
    }

    public void ChangeCanMove(bool Val)
    {
        CanMove = Val;
    }
}
