using UnityEngine;

public class PlayerAnimatorController : MonoBehaviour
{
    [SerializeField] Animator Anim;

    public void SetWalkFloat(float Value)
    {
        Anim.SetFloat("Walk", Value);
    }
}
