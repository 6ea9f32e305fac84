using System;

/// <summary>
/// Saved field layout of a UDP send panel; field names must match the JSON keys.
/// </summary>
[Serializable]
public class RemoteCloseCpmponentJsonData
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
