/*
 * Custom PropertyAttribute types that only store their constructor arguments for editor drawing
 * code to read. None of them changes runtime values by itself.
 */
using UnityEngine;

#region Custom Property Attributes
/// <summary>
/// The parameterless constructor leaves the display name empty.
/// </summary>
public class ButtonAttribute : PropertyAttribute
{
    public string Displayname { get; private set; }

    public ButtonAttribute(string displayName)
    {
        Displayname = displayName;
    }

    public ButtonAttribute()
    {
        Displayname = string.Empty;
    }
}
/// <summary>
/// Slider bounds, with isInt false unless passed.
/// </summary>
public class MinMaxSliderAttribute : PropertyAttribute
{
    public readonly float max;
    public readonly float min;
    public readonly bool isInt;


    public MinMaxSliderAttribute(float min, float max, bool isInt = false)
    {
        this.min = min;
        this.max = max;
        this.isInt = isInt;
    }
}

public class ReadOnlyPropertyAttribute : PropertyAttribute
{
    public string Displayname { get; private set; }

    public ReadOnlyPropertyAttribute(string displayName)
    {
        Displayname = displayName;
    }

    public ReadOnlyPropertyAttribute()
    {
        Displayname = string.Empty;
    }
}

/// <summary>
/// propertyName is matched by string against another field's name; GameNotification tags SendTime
/// with "Debug" and true.
/// </summary>
public class ShowIfBoolAttribute : PropertyAttribute
{
    public readonly string propertyName;
    public bool checkValue;

    public ShowIfBoolAttribute(string propertyName, bool checkValue)
    {
        this.propertyName = propertyName;
        this.checkValue = checkValue;
    }
}

/// <summary>
/// Int counterpart of ShowIfBoolAttribute, holding the value to compare against.
/// </summary>
public class ShowIfIntAttribute : PropertyAttribute
{
    public readonly string propertyName;
    public int checkValue;


    public ShowIfIntAttribute(string propertyName, int value)
    {
        this.propertyName = propertyName;
        this.checkValue = value;
    }
}
/// <summary>
/// Without a title, Displayname keeps its empty initializer.
/// </summary>
public class TagAttribute : UnityEngine.PropertyAttribute
{
    public string Displayname = string.Empty;

    public TagAttribute(string title)
    {
        Displayname = title;
    }

    public TagAttribute()
    {

    }
}

#endregion
