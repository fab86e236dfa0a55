using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using GarnoNo.Haptic;

public class ScrollHapticController : RGMonoBehaviour
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private float sensitivity = 10;

    private Vector2 lastHapticTriggeredPos;
    
    void Start()
    {
        scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        lastHapticTriggeredPos = Vector2.zero;
    }

    private void OnScrollValueChanged(Vector2 value)
    {
        // Measures content movement in UI units, not normalized scroll value, so haptic spacing is
        // independent of content length.
        if (Vector2.Distance(scrollRect.content.anchoredPosition, lastHapticTriggeredPos) > sensitivity)
        {
            RubyHapticManager.Haptic(HapticTypes.Selection);
            // Resets the reference to the current spot so the next pulse needs another full
            // sensitivity distance.
            lastHapticTriggeredPos = scrollRect.content.anchoredPosition;
        }
    }
}
