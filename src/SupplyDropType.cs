/// <summary>
/// What a supply crate or pickup gives.
/// </summary>
public enum SupplyDropType
{
    Coins,
    Diamonds,
    Repair
}
