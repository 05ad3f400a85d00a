/*
 * A trigger volume sized to the car's glove radar: cars on CarsLayer that enter it get their
 * TargetLock object shown, and hidden again when they leave.
 */
using UnityEngine;

public class PunchButtonToggler : MonoBehaviour
{
    public LayerMask CarsLayer;

    private CarInfo car;
	private void Start ()
    {
	
	}
	
	private void Update ()
    {
	
	}

    public void SetCarInfo(CarInfo car)
    {
        this.car = car;
        // Uniform scale equal to the radar radius, e.g. 12 gives (12,12,12).
        transform.localScale = Vector3.one * car.BattleCTRL.GlovesCannon.Radar.Radius;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (GameTools.IsInLayerMask(other.gameObject, CarsLayer))
        {
            // Searched up the parent chain, so a collider on a car's child object still finds its
            // CarInfo.
            CarInfo car = other.gameObject.GetComponentInParent<CarInfo>();
            if (car != null)
            {
                car.TargetLock.SetActive(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (GameTools.IsInLayerMask(other.gameObject, CarsLayer))
        {
            CarInfo car = other.gameObject.GetComponentInParent<CarInfo>();
            
            if (car != null)
            {
                car.TargetLock.SetActive(false);
            }
        }
    }
}
