/*
 * Moves the camera smoothly toward a target transform every frame. For the bonus stage,
 * IncreaseFOV tweens the field of view outward and pushes the target forward, and DecreaseFOV
 * reverses both. Calls should come in pairs, because each one moves the target by a fixed offset
 * rather than back to a stored position.
 */
using GarnoNo;
using UnityEngine;

public class CameraFollow : RGMonoBehaviour
{
    private Camera mainCam;
    
    [SerializeField] private float followSpeed;
    [SerializeField] private Transform followTarget;

    [SerializeField] private float bonusStageFOV;
    [SerializeField] private float bonusStageCameraZOffset;

    private float originalFOV;

    private void Start()
    {
        mainCam = GetComponent<Camera>();
        // Stores the starting field of view so DecreaseFOV can return to it.
        originalFOV = GetComponent<Camera>().fieldOfView;
    }


    private void Update()
    {
        if (followTarget == null)
        {
            UnityEngine.Debug.LogError("No camera follow target is assigned!");
            return;
        }
        
        // The lerp factor is delta time times followSpeed, so the camera closes a fraction of the
        // gap each frame and eases in rather than snapping. A factor of 1 or more jumps straight
        // to the target.
        transform.position = Vector3.Lerp(transform.position, followTarget.position, TimeManager.DeltaTime * followSpeed);
        transform.rotation = Quaternion.Slerp(transform.rotation, followTarget.rotation, TimeManager.DeltaTime * followSpeed);
    }

    public void IncreaseFOV()
    {
        // iTween calls tweenFOVCallBack by name on each update with the interpolated value.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", mainCam.fieldOfView, "to", bonusStageFOV, "time", 1f, "onupdatetarget", gameObject, "onupdate",
                "tweenFOVCallBack", "easetype", iTween.EaseType.easeOutQuad));

        // Translate moves along the target's own forward axis.
        followTarget.Translate(Vector3.forward * bonusStageCameraZOffset);
    }

    public void DecreaseFOV()
    {
        iTween.ValueTo(gameObject,
            iTween.Hash("from", mainCam.fieldOfView, "to", originalFOV, "time", 1f, "onupdatetarget", gameObject, "onupdate",
                "tweenFOVCallBack", "easetype", iTween.EaseType.easeOutQuad));

        followTarget.Translate(Vector3.forward * -bonusStageCameraZOffset);
    }

    /// <summary>
    /// This name must match the onupdate string in both tweens.
    /// </summary>
    void tweenFOVCallBack(float newValue)
    {
        mainCam.fieldOfView = newValue;
    }
}
