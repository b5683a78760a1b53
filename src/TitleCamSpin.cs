/*
 * Turns the object about its Y axis at 5 degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class TitleCamSpin : MonoBehaviour
{
    private void Update()
    {
        transform.Rotate(new Vector3(0, 5, 0) * Time.deltaTime);
    }
}
