/*
 * Opens the developer panel on every fourth press and resets the count, so four more presses are
 * needed each time.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class DeveloperPanelButton : RGMonoBehaviour
{
    private int pressCount;
    [SerializeField] private DeveloperPanelHandler devPanel;

    public void ButtonPressed()
    {
        pressCount++;

        if (pressCount >= 4)
        {
            devPanel.Appear();
            pressCount = 0;
        }
    }
}
