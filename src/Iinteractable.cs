public interface Iinteractable
{
    void Interact();
}
