/// <summary>
/// The garage camera's stations. Default and Garage are the same home view: BackButtonTouchHandler
/// pans to Default, GarageManager tests for Garage.
/// </summary>
public enum CameraLocations
{
    Default = 0,
    Garage = 0,
    Car,
    Door,
    Options,
    Stats
}
