/*
 * Deals a fixed 25 damage to anything with an IDamageable component that enters this trigger.
 */
using UnityEngine;

public class HurtCube : MonoBehaviour
{
    const int Damage = 25;
    private void OnTriggerEnter(Collider other)
    {
        IDamageable IDam = other.gameObject.GetComponent<IDamageable>();
        if(IDam != null)
        {
            IDam.Damage(Damage, 4, false);
        }
    }
}
