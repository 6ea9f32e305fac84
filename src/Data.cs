using System;

/// <summary>
/// Field names are the JSON keys in saved serial port setups; renaming one makes older files load
/// it as empty.
/// </summary>
[Serializable]
public class SerialPortCpmponentJsonData
{
    public string name;
    public string tag;
    public string serial;
    public string baud;
    public string delay;
    /// <summary>
    /// Stored as a bool here, though it is handed to the serial sender as text.
    /// </summary>
    public bool togHex;
    public string command;
    public string markRecv;
}
[Serializable]
public class SocketCpmponentJsonData
{
    public string name;
    public string tag;
    public string ip;
    public string port;
    public string delay;
    public bool togHex;
    public string command;
    public string markRecv;
}
/// <summary>
/// The command field holds the wake-on-LAN target address.
/// </summary>
[Serializable]
public class WOLComponentJsonData
{
    public string name;
    public string tag;
    public string delay;
    public string command;
    public string markRecv;
}
/// <summary>
/// Command keeps the raw "tag-seconds&amp;..." chain text.
/// </summary>
[Serializable]
public class MultipleInstructionCpmponentData
{
    public string name;
    public string tag;
    public string command;
    public string markRecv;
}
