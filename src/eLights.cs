/// <summary>
/// The garage lights, by their index in GarageManager.SetLightIntensity: spost is the wall light
/// over the stats poster.
/// </summary>
public enum eLights
{
    spost = 2
}
