/*
 * Shows either the fuel pieces or the infinite-fuel object, following MetaGame.InfiniteFuel. It
 * rechecks on Start, on enable and on every Delegate_InfiniteFuelChange event.
 */
using UnityEngine;

public class FuelUpgradeTracker : MonoBehaviour {


    public bool ResetFuelLimit;
	public GameObject FuelPieces;
	public GameObject InfiniteFuel;
	void Start () {
		CheckInfiniteFuel();
	}

    void OnValidate() {
        // Ticking this box in the inspector unticks it at once and writes 0 to the saved
        // infinite-fuel flag.
        if (ResetFuelLimit) {
            ResetFuelLimit = false; 
            EncryptedPlayerPrefs.SetInt("Store_NitroInfiniteFuel", System.Convert.ToInt32(ResetFuelLimit));
        }
    }

    void OnEnable()
    {
		MetaGame.instance.Delegate_InfiniteFuelChange += CheckInfiniteFuel;
		CheckInfiniteFuel();
    }
    void OnDisable()
    {
		MetaGame.instance.Delegate_InfiniteFuelChange -= CheckInfiniteFuel;
    }
	

	private void CheckInfiniteFuel() {
		if(MetaGame.instance.InfiniteFuel)
		{
			FuelPieces.SetActive(false);
			InfiniteFuel.SetActive(true);
		}
		else
		{
			FuelPieces.SetActive(true);
			InfiniteFuel.SetActive(false);

		}

	}
}
