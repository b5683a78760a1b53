/*
 * Tracks a networked player's health and runs its death and respawn on the owning client only.
 * Instance and the starting Health are set only on the owner's copy. Damage on another client's
 * copy forwards the hit to that copy's owner by RPC when Networked is set, and drops it otherwise.
 * TakeDamage lowers Health, and at zero it sets Dead, raises OnDeath and starts Respawn, which
 * restores full health three seconds later.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;

public class PlayerHealth : MonoBehaviourPun, IDamageable, IGetKillerName
{
    public static PlayerHealth Instance;

    public int MaxHealth = 100;
    public int Health;
    public bool Dead;
    public System.Action OnDeath;

    private void Awake()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        Health = MaxHealth;
        VisualStatsUpdates.Instance.UpdateHealth();
    }

    public void Damage(int Amount, int DamageType, bool Networked)
    {
        // Only the owner's copy counts; a shot at someone else's copy goes to its owner
        if (!photonView.IsMine)
        {
            if (Networked)
            {
                photonView.RPC("TakeDamage", photonView.Owner, Amount, DamageType);
            }
            return;
        }
        TakeDamage(Amount, DamageType);
    }

    [PunRPC]
    void TakeDamage(int Amount, int DamageType)
    {
        // Hits that arrive during the respawn wait are ignored, so OnDeath and Respawn start only
        // once per death.
        if (Dead)
        {
            return;
        }

        Health = Mathf.Max(Health - Amount, 0);
        VisualStatsUpdates.Instance.UpdateHealth();

        if (Health == 0)
        {
            Dead = true;
            OnDeath?.Invoke();
            PlayerPerspective.Instance.WhenDying();
            StartCoroutine(Respawn());
        }
    }

    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(3);
        ServerMainManager.Instance.SetRespawnPoint(gameObject);
        Health = MaxHealth;
        Dead = false;
        VisualStatsUpdates.Instance.UpdateHealth();
        PlayerPerspective.Instance.WhenRespawning();
    }
}
