/*
 * Lets touch drags orbit the garage camera around the car while active. Horizontal drags spin this
 * object about Y with a speed that decays over SmoothTime, and vertical drags tilt CameraGroup
 * between -45 and -15 degrees. While inactive, the object turns back to InitialCarRotation at
 * ResetSpeed degrees per second. Touches arrive from the "Hud" TouchManager, subscribed in Start.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Transform CameraGroup;
    public Transform carLocation;

    private float currentRotationSpeedX;
    private float targetCamRotation, currentCamRotation;

    private float xVel, yVel;

    private bool IsActive;

    [Range(15f, 45f)]
    public float InitialCameraRotation = 45;
    [Range(0, 30)]
    public float Radius = 5;
    public float SmoothTime = 1;

    [Tooltip("degree per second")]
    public float ResetSpeed = 45;

    public Vector2 RotateFactor = Vector2.one;

    [Range(0f, 360f)]
    public float InitialCarRotation;

    /// <summary>
    /// Captured in Awake from the main camera's rotation at that moment and not updated afterwards.
    /// </summary>
    public Vector3 CurrentCamEuler { get; private set; }

    void Awake()
    {
        CurrentCamEuler = Camera.main.transform.rotation.eulerAngles;
    }


    public void ActiveRotator()
    {
        IsActive = true;
        // Current and target pitch start equal so SmoothDamp has no swing to play.
        targetCamRotation = -InitialCameraRotation;
        currentCamRotation = targetCamRotation;
    }

    public void DeactiveRotator()
    {
        IsActive = false;
        targetCamRotation = -InitialCameraRotation;
        currentCamRotation = targetCamRotation;
        // The camera is detached while CameraGroup turns and then reattached, so its world pose
        // stays put instead of turning with the group.
        Camera.main.transform.parent = null;

        CameraGroup.rotation = Quaternion.Euler(currentCamRotation, 0, 0);
        Camera.main.transform.parent = CameraGroup;

        currentRotationSpeedX = 0;

    }

    void Start()
    {
        if (Application.isPlaying)
        {
            TouchManager t = TouchManager.GetTouchManagerByName("Hud");
            if (t != null)
            {
                t.TouchListener += touchListener;
            }

            // Running both sets the pitch fields and leaves the rotator off, with CameraGroup at
            // its initial pitch.
            ActiveRotator();
            DeactiveRotator();
        }

    }

    // Released at destroy, not on disable: Start, which added the listener, does not run again
    // when the rotator is re-enabled.
    void OnDestroy()
    {
        if (Application.isPlaying)
        {
            TouchManager t = TouchManager.GetTouchManagerByName("Hud");
            if (t != null)
            {
                t.TouchListener -= touchListener;
            }
        }
    }

    void OnValidate()
    {
        if (CameraGroup != null)
        {
            CameraGroup.rotation = Quaternion.Euler(-InitialCameraRotation, 0, 0);
            // Editor preview; CameraGroup needs at least one child.
            CameraGroup.GetChild(0).position = GetCameraLocation(-InitialCameraRotation);
            this.transform.rotation = Quaternion.Euler(0, InitialCarRotation, 0);
        }
    }

    private void touchListener(TouchObject t)
    {
        // Drags that hit an object are ignored. Example: pitch target -30, Delta.y 20 and
        // RotateFactor.y 1 give -10, which is clamped to -15.
        if (!t.bHit && IsActive && t.Phase == "Moved")
        {
            currentRotationSpeedX += -t.Delta.x * RotateFactor.x;
            targetCamRotation = Mathf.Clamp(targetCamRotation + t.Delta.y * RotateFactor.y, -45f, -15f);

        }
    }

    void Update()
    {
        if (IsActive)
        {
            transform.Rotate(0, currentRotationSpeedX * Time.deltaTime, 0);
            currentRotationSpeedX = Mathf.SmoothDamp(currentRotationSpeedX, 0.0f, ref xVel, SmoothTime);
            // Pitch is held while GarageManager reports a camera transit, so it doesn't fight the
            // tween.
            if (!GarageManager.instance.CameraTransiting)
            {
                currentCamRotation = Mathf.SmoothDamp(currentCamRotation, targetCamRotation, ref yVel, SmoothTime);
                CameraGroup.rotation = Quaternion.Euler(currentCamRotation, 0, 0);
            }
        }
        else
        {
            // MoveTowardsAngle takes the shorter way around, so going from 350 to 0 turns 10
            // degrees.
            float targetAngle = Mathf.MoveTowardsAngle(transform.rotation.eulerAngles.y, InitialCarRotation, ResetSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0, targetAngle, 0);
        }
    }

    public Vector3 GetCameraLocation()
    {
        return GetCameraLocation(-InitialCameraRotation);
    }

    public Vector3 GetCameraLocation(float angle)
    {
        Transform targetLocation = transform;
        if (carLocation != null)
        {
            targetLocation = carLocation;
        }


        Vector3 result = Vector3.zero;
        // A point on a circle of Radius in the YZ plane around carLocation, or around this object.
        // Example: angle -45 and Radius 5 add about 3.54 to both z and y; x is kept.
        result.z = targetLocation.position.z + Mathf.Cos(-angle * Mathf.Deg2Rad) * Radius;
        result.y = targetLocation.position.y + Mathf.Sin(-angle * Mathf.Deg2Rad) * Radius;
        result.x = targetLocation.position.x;
        return result;
    }
}
