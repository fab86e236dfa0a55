/*
 * Places the starting road 18 units behind the origin and switches it off 4 seconds after the game
 * starts.
 */
using GarnoNo;
using UnityEngine;

public class InitialRoadScript : MonoBehaviour
{

    private bool isDisableScheduled;

    private void Start()
    {
        transform.position = Vector3.back * 18;
    }

    private void Update()
    {
        // The flag makes the Invoke happen only once, on the first frame IsGameStarted is true;
        // Invoke counts scaled time.
        if (isDisableScheduled == false && GameManager.Instance.IsGameStarted)
        {
            isDisableScheduled = true;
            Invoke("Disable", 4);
        }
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }
}
