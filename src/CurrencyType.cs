/// <summary>
/// The currency icon a message window shows (MessegeWindow), none for a plain message.
/// </summary>
public enum CurrencyType
{
    none,
    Silvers,
    Golds,
    Fuel
}
