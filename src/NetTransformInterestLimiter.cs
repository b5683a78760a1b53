using UnityEngine;
using Photon.Pun;

/// <summary>
/// Turns PhotonTransformView sync off for remote objects farther than MaxDistance from the main
/// camera. The owner's view is always kept on.
/// </summary>
public class NetTransformInterestLimiter : MonoBehaviourPun
{
    private PhotonTransformView MainView;
    public float MaxDistance = 80;

    // Cooldowns, so like if you want the transform to be turned back on and off. (Usage: Low Quality)
    private float Cooldown = 0.5f;
    public bool DoNotStopButSlowDown;

    private void Awake()
    {
        MainView = GetComponent<PhotonTransformView>();
    }
    private void Update()
    {
        // DO NOT STOP BUT SLOW DOWN THE ENTIRE UPDATE, THIS IS FOR PLAYERS.
        if (DoNotStopButSlowDown)
        {
            // Go on cooldowns or turn off stuff
            Cooldown -= 1 * Time.deltaTime;
            // Owned objects return here, so the countdown above has no effect on them.
            if (photonView.IsMine) { if (!MainView.enabled) { MainView.enabled = true; } return; }
            // With no main camera, the view keeps whatever state it had.
            if (Camera.main != null)
            {
                if (Vector3.Distance(Camera.main.transform.position, transform.position) > MaxDistance)
                {
                    // Beyond MaxDistance the view flips every 0.5 s, so sync runs about half the
                    // time instead of stopping.
                    if (Cooldown < 0) { Cooldown = 0.5f; MainView.enabled = !MainView.enabled; }
                }
                else
                {
                    if (!MainView.enabled) { MainView.enabled = true; }
                }
            }
            return;
        }

        if (photonView.IsMine) { if (!MainView.enabled) { MainView.enabled = true; } return; }
        if (Camera.main != null)
        {
            if (Vector3.Distance(Camera.main.transform.position, transform.position) > MaxDistance)
            {
                if (MainView.enabled) { MainView.enabled = false; }
            }
            else
            {
                if (!MainView.enabled) { MainView.enabled = true; }
            }
        }
    }
}
