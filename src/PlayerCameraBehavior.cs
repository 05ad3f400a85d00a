/*
 * Drives the player camera between a drag and a battle setup. Each frame it eases this camera and
 * its parent pivot toward the chosen setup's local pose. It also copies the setup's follow
 * parameters into the parent AutoCam, eases the field of view toward the boost or setup value, and
 * applies a timed shake. Callers switch mode, boost and shake through the public methods, while
 * Update does all the motion.
 */
using UnityEngine;

public class PlayerCameraBehavior : MonoBehaviour
{
	#region Fields
	[System.Serializable]
	public class CameraSettings
	{
		public Vector3 originalLocalPosition;
		public Vector3 originalLocalRotation;
		
		[System.Serializable]
		public class PivotTransform
		{
			public Vector3 position;
			public Vector3 rotation;
		}
		public PivotTransform pivotTransform;
		
		public bool useVectorMovespeed;
		public Vector3 vectorMovespeed = Vector3.forward;
		public float moveSpeed = 10f;
		public bool followVelocity = false;
		
		[Range(1f, 179f)]
		public float FOV = 65f;
	}
	
	public CameraSettings DragCameraSettings;
	public CameraSettings BattleCameraSettings;

	public float BoostFOV = 80f;
	public float FoV_In_Speed = 25f;
	public float FoV_Out_Speed = 10f;

	/// <summary>
	/// Units per second for position and degrees per second for rotation, as used by MoveTowards
	/// and RotateTowards.
	/// </summary>
	public float CameraTransitionSpeed = 10f;
	private AutoCam autoCam;
	private bool isBoostOn;
	private float shakeTime;
	private float shakeInterval;
	/// <summary>
	/// x and y give the range of the shake offset; z is the rate at which the camera moves to the
	/// shaken position.
	/// </summary>
	private Vector3 shakeStrength;
	private Vector3 shakeLocalPosition;
	private GameObject pivot;

    #endregion

    #region Properties
    public CamType CurrentCamType { get; private set; }
	#endregion
	
    #region Monobehaviour Event Methods
    // Use this for initialization
	void Start () 
	{
		autoCam = GetComponentInParent<AutoCam>();
		// Assumes this camera has a parent; that parent is the pivot whose pose is also eased.
		pivot = this.transform.parent.gameObject;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(CurrentCamType == CamType.Drag)
		{
			// Moves at a constant rate rather than easing, so with speed 10 a 5-unit gap closes in
			// half a second.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, DragCameraSettings.originalLocalPosition, 
			                                              CameraTransitionSpeed * Time.deltaTime);
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(DragCameraSettings.originalLocalRotation), 
			                                                   CameraTransitionSpeed * Time.deltaTime);
			pivot.transform.localPosition = Vector3.MoveTowards(pivot.transform.localPosition, DragCameraSettings.pivotTransform.position, CameraTransitionSpeed * Time.deltaTime);
            pivot.transform.localRotation = Quaternion.RotateTowards(pivot.transform.localRotation, Quaternion.Euler(DragCameraSettings.pivotTransform.rotation), CameraTransitionSpeed * Time.deltaTime);
			
			//AutoCam
			autoCam.useVectorMoveSpeed = DragCameraSettings.useVectorMovespeed;
			autoCam.moveSpeed = DragCameraSettings.moveSpeed;
			autoCam.vectorMoveSpeed = DragCameraSettings.vectorMovespeed;
			autoCam.followVelocity = DragCameraSettings.followVelocity;
		}
		else
		{
			//Transition code
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, BattleCameraSettings.originalLocalPosition, 
			                                              CameraTransitionSpeed * Time.deltaTime);
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(BattleCameraSettings.originalLocalRotation), 
			                                                   CameraTransitionSpeed * Time.deltaTime);
			pivot.transform.localPosition = Vector3.MoveTowards(pivot.transform.localPosition, BattleCameraSettings.pivotTransform.position, CameraTransitionSpeed * Time.deltaTime);
            pivot.transform.localRotation = Quaternion.RotateTowards(pivot.transform.localRotation, Quaternion.Euler(BattleCameraSettings.pivotTransform.rotation), CameraTransitionSpeed * Time.deltaTime);
			
			//AutoCam
			autoCam.useVectorMoveSpeed = BattleCameraSettings.useVectorMovespeed;
			autoCam.moveSpeed = BattleCameraSettings.moveSpeed;
			autoCam.vectorMoveSpeed = BattleCameraSettings.vectorMovespeed;
			autoCam.followVelocity = BattleCameraSettings.followVelocity;
		}

        //FOV
        if (isBoostOn)
        {
            // With default values boost widens at 25 degrees per second and narrows at 10, so 65
            // to 80 takes 0.6 seconds and back takes 1.5.
            camera.fieldOfView = Mathf.MoveTowards(camera.fieldOfView, BoostFOV, FoV_In_Speed * Time.deltaTime);
        }
        else
        {
            float realFOV = BattleCameraSettings.FOV;
            if (CurrentCamType == CamType.Drag)
            {
                realFOV = DragCameraSettings.FOV;
            }
            camera.fieldOfView = Mathf.MoveTowards(camera.fieldOfView, realFOV, FoV_Out_Speed * Time.deltaTime);
        }

		//Camera Shake
		if(shakeTime>0)
		{
			shakeTime -= Time.deltaTime;
			shakeInterval -= Time.deltaTime;
			if(shakeInterval <= 0)
			{
				// insideUnitCircle is a Vector2 converted to a Vector3 with zero z, so the shake
				// offsets only in local x and y.
				Vector3 randomDirection = Random.insideUnitCircle;
				Vector3 originalPosition = DragCameraSettings.originalLocalPosition;
				if(CurrentCamType == CamType.Battle)
				{
					originalPosition = BattleCameraSettings.originalLocalPosition;
				}
				// Example: Boost mode scales a point inside the unit circle by a random 0.15 to
				// 0.35 and picks a new target every 0.05 seconds.
				shakeLocalPosition = originalPosition + randomDirection*Random.Range(shakeStrength.x,shakeStrength.y);
				shakeInterval = 0.05f;
			}
		}
		else
		{
			if(CurrentCamType == CamType.Drag)
			{
				shakeLocalPosition = DragCameraSettings.originalLocalPosition;
			}
			else
			{
				shakeLocalPosition = BattleCameraSettings.originalLocalPosition;
			}
		}
		// RotateTowards treats both positions as vectors from the pivot, turning by at most
		// z*0.5*deltaTime radians and changing length by at most z*deltaTime; since
		// shakeLocalPosition returns to the setup position, this also settles the camera after a
		// shake.
		transform.localPosition = Vector3.RotateTowards(transform.localPosition, shakeLocalPosition, shakeStrength.z*Time.deltaTime*0.5f, shakeStrength.z*Time.deltaTime);
	}
    #endregion
	
    #region Class Methods
    public void SetCamType(CamType type)
	{
		CurrentCamType = type;
	}

	public void SetBoostEffect(bool on)
	{
		isBoostOn = on;		
	}

	public void ShakeCamera(float duration, bool addToCurrent = false, ShakeMode shakeMode = ShakeMode.Boost)
	{
		// With addToCurrent the duration extends the running shake; otherwise it replaces the
		// remaining time.
		if(addToCurrent){
			shakeTime += duration;
		}
		else 
		{
			shakeTime = duration;}

		// Strength is overwritten on each call, so the latest mode wins even when durations are
		// added.
		switch(shakeMode)
		{
			case ShakeMode.Boost:
				shakeStrength.x = 0.15f;
				shakeStrength.y = 0.35f;
				shakeStrength.z = 1f;
				break;
            
			case ShakeMode.ExplosionDamage:
				shakeStrength.x = 1.5f;
				shakeStrength.y = 3f;
				shakeStrength.z = 10f;
				break;
			case ShakeMode.GloveDamage:
				shakeStrength.x = 0.2f;
				shakeStrength.y = 0.6f;
				shakeStrength.z = 5f;
				break;

            case ShakeMode.Explode:
                shakeStrength.x = 4f;
                shakeStrength.y = 8f;
                shakeStrength.z = 20f;
                break;

			default:
				break;
		}
	}
	#endregion

	public enum CamType
	{
		Drag,
		Battle
	}

	public enum ShakeMode
	{
		Boost,
		ExplosionDamage,
		GloveDamage,
        Explode
	}
}
