using System;
using System.Collections.Generic;


#region component and json

[Serializable]
public class BaseComponentData
{
    public string name;
    [NonSerialized] public string markRecv;
}

[Serializable]
public class BaseRequestData : BaseComponentData
{
    public string tag;
    public string ip;
    public string port;
    public string delay;
    public bool togHex;
    public string command;
}

[Serializable]
public class RemoteCloseCpmponentJsonData : BaseRequestData
{

}

[Serializable]
public class SerialPortCpmponentJsonData : BaseRequestData
{
    //新增串口ip字段，串口的唯一性不仅与COM有关，还与ip有关，同COM的ip不同，则认为是COM不同
    public string remoteIP;
    public string serial;
    public string baud;

}

[Serializable]
public class SocketCpmponentJsonData : BaseRequestData
{

}

[Serializable]
public class WOLComponentJsonData : BaseComponentData
{
    public string tag;
    public string delay;
    public string command;
}

[Serializable]
public class MultipleInstructionCpmponentData : BaseComponentData
{
    public string tag;
    public string command;
}

#endregion


#region tags

[Serializable]
public class TagJsonData
{
    public List<TagItem> tags;
}

[Serializable]
public class TagItem
{
    public string tag;
    public string markRecv;
}

#endregion
