using UnityEngine;

public class InteractableSoundProp : MonoBehaviour, Iinteractable
{
    [SerializeField] AudioSource Sound;

    public void Interact()
    {
        ServerSoundPlayer.Instance.PlaySound(Sound, true);
    }
}
