/*
 * Swings the object as a pendulum, with angle = cos(time × Speed) × MaxAngle in degrees, where
 * Speed is in radians per second. Cars entering the trigger take damage, have their velocity
 * capped and are reported to SceneManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class Swing : MonoBehaviour 
{
    public enum ERotationAxis
    {
        X,
        Y,
        Z
    }
    
    public float Speed = 20;
    [Range(0, 90)]
    public float MaxAngle = 45;
    [Range(-90, 90)]
    public float StartAngle = 0;
    public ERotationAxis Axis = ERotationAxis.Z;
	public bool UseCustomDamage = false;
	[ShowIfBool("UseCustomDamage", true)]
    public float CustomDamage = 20;
	[Range(0,1)]
    public float SpeedReduction = 0;
	public bool DamageOnlyOnce = true;

    float currentAngle;
    List<CarInfo> damagedCars;
    float time;
    SoundPlayer soundPlayer;

    void Start () 
    {
        damagedCars = new List<CarInfo>(5);
        // Chooses a starting time whose cosine reproduces StartAngle. With StartAngle 0, MaxAngle
        // 45 and Speed 20, time = (π/2)/20 ≈ 0.0785 and the angle is 0. StartAngle must lie within
        // ±MaxAngle for Acos to be defined.
        time = Mathf.Acos(StartAngle / MaxAngle) / Speed;
        currentAngle = Mathf.Cos(time * Speed) * MaxAngle;
        soundPlayer = GetComponent<SoundPlayer>();
        UpdateAngle();
    }

    void Update () 
    {
        // The angle uses the time from before this frame's increment.
        currentAngle = Mathf.Cos(time * Speed) * MaxAngle;
        time += Time.deltaTime;
        UpdateAngle();
    }

    void UpdateAngle()
    {
        switch (Axis)
        {
            case ERotationAxis.X:
                // The other two axes keep their Euler angles.
                this.transform.localRotation = Quaternion.Euler(currentAngle, transform.localEulerAngles.y, transform.localEulerAngles.z);
                break;
            case ERotationAxis.Y:

                this.transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, currentAngle, transform.localEulerAngles.z);
                break;
            case ERotationAxis.Z:
                this.transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y,  currentAngle);
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        CarInfo carInfo = other.GetComponentInParent<CarInfo>();
        if (carInfo && !damagedCars.Contains(carInfo))
        {
			float damageAmount = CustomDamage;
			
			// The shared asset value replaces CustomDamage only when custom damage is off and the
			// damage asset exists.
			if( !UseCustomDamage && SceneManager.instance && SceneManager.instance.DamageData)
			{
				
				damageAmount = (float)SceneManager.instance.DamageData.Other.SwingDamage;
			}
			
            carInfo.ApplyDamage(gameObject, damageAmount, false);
            // Caps the velocity at CurrentSpeed × (1 − SpeedReduction); with the default 0, the
            // cap is the current speed.
            carInfo.rigidbody.velocity = Vector3.ClampMagnitude(carInfo.rigidbody.velocity, carInfo.carController.CurrentSpeed - carInfo.carController.CurrentSpeed * SpeedReduction);
			
			// Only cars in this list are ignored later, so with DamageOnlyOnce off, every entry
			// deals damage again.
			if(DamageOnlyOnce)
				damagedCars.Add(carInfo);
			
			SceneManager.instance.OnCarReceiveSwingDamage(carInfo, damageAmount);
			
            // The sound is not restarted while it is already playing.
            if (soundPlayer && !soundPlayer.IsPlaying)
            {
                soundPlayer.Play(true);
            }
        }
    }
}
