/// <summary>
/// The garage lights, by their index in GarageManager.SetLightIntensity: car, table, wall and door.
/// spost is the wall light over the stats poster.
/// </summary>
public enum eLights
{
    car,
    table,
    spost,
    door
}
