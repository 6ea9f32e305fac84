using System;

public static class DataProcessing
{
    /// <summary>
    /// "00 11 aa" to its bytes.
    /// </summary>
    public static byte[] StringToHexBytes(string hexString)
    {
        return Convert.FromHexString(hexString.Replace(" ", ""));
    }
}
