/// <summary>
/// The kind of a customization window (CarCustomization.WindowType); nothing reads it yet.
/// </summary>
public enum CustomizationWindowType
{
}
