using UnityEngine;

/// <summary>
/// Showcase rotation at 30 degrees per second; LateUpdate runs after other movement this frame.
/// </summary>
public class UiShowcaseSpin : MonoBehaviour
{
    // Update is called once per frame
    void LateUpdate()
    {
        transform.Rotate(new Vector3(0, 30, 0) * Time.deltaTime);
    }
}
