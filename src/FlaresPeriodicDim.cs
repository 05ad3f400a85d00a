/*
 * Pulses the attached ProFlare's global tint between black and white over time, changing only red,
 * green and blue so the tint's alpha keeps its value.
 */
using UnityEngine;

public class FlaresPeriodicDim : MonoBehaviour {

    ProFlare flare;
    public float DimSpeed = 5f;

	// Use this for initialization
	void Start () {
        flare = GetComponent<ProFlare>();
	}
	
	// Update is called once per frame
	void Update () {
        if (flare != null)
        {
            // DimSpeed scales time, so larger values pulse faster, and Clamp01 keeps the blend
            // within 0 to 1.
            Color flareColor = Color.Lerp(Color.black, Color.white, Mathf.Clamp01(GameTools.MappedCos(Time.time * DimSpeed, 0f, 1f)));

            flare.GlobalTintColor.r = flareColor.r;
            flare.GlobalTintColor.g = flareColor.g;
            flare.GlobalTintColor.b = flareColor.b;
        }
	}
}
