/// <summary>
/// Rich-text colour names for CustomTextAttribute.ChangeColor.
/// </summary>
public enum ColorType
{
    red,
    yellow,
    cyan,
    green,
    magenta,
    orange
}
