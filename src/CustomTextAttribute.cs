/// <summary>
/// Extension methods that wrap a string in rich-text markup for color, font size or bold, so
/// chained calls nest one tag inside another.
/// </summary>
public static class CustomTextAttribute
{
    public static string ChangeColor(this string source, ColorType color)
    {
        return $@"<color={color}>{source}</color>";
    }
    public static string ChangeFontSize(this string source, int size)
    {
        return $@"<size={size}>{source}</size>";
    }

    //设置文字加粗
    public static string FontBold(this string source)
    {
        return @"<b>" + source + "</b>";
    }
}
