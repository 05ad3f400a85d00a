/// <summary>
/// The parts of a car. The names reach analytics events (GarageManager), so they stay as written.
/// </summary>
public enum CarComponents
{
    Carbody,
    CarTexture,
    Wheel,
    Glove,
    TCore,
    Skid,
    HiddenLight
}
