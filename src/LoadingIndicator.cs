/*
 * Spins the image about its Z axis at 600 degrees per second, independent of frame rate.
 */
using GarnoNo;
using UnityEngine;

public class LoadingIndicator : RGMonoBehaviour
{
    void Start()
    {
    }

    private void Update()
    {
        image.transform.Rotate(Vector3.forward * 600 * Time.deltaTime);
    }
}
