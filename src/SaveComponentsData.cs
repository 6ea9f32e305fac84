/*
 * Saves a snapshot of the current layout to disk and sends it to the remote tool. On button click
 * it empties the JsonData folder, then hands each component from UIMgr to the method here named by
 * the prefix before the first underscore; that method writes one JSON file. It also gathers each
 * component's tag and markRecv into Tags.json. Finally it sends that file's text by UDP to the
 * configured or auto-detected address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class SaveComponentsData : MonoBehaviour
{

    void Start()
    {
        //在组件前加上“相应命令+_”
        GetComponent<Button>().onClick.AddListener(SaveData);
    }

    void SaveData()
    {
        string jsonDataPath = Path.Combine(Application.streamingAssetsPath, "JsonData");

        //先删除所有json
        DirectoryInfo dir = new DirectoryInfo(jsonDataPath);
        // GetFiles throws if the folder does not exist. Only files directly inside it are deleted,
        // so files from earlier saves don't linger beside the new set.
        FileInfo[] files = dir.GetFiles();
        foreach (var item in files)
        {
            File.Delete(item.FullName);
        }


        List<GameObject> controls = UnitySingleton<UIMgr>.Instance.GetAllComponent();

        //存储标签组件
        TagJsonData tagJsonData = new TagJsonData();
        tagJsonData.tags = new List<TagItem>();

        for (int i = 0; i < controls.Count; i++)
        {
            // The text before the first underscore must match a method below, e.g.
            // SocketCpmponent_3 calls SocketCpmponent. SendMessage targets the scripts on this
            // GameObject, and a name with no matching method only logs a receiver error.
            string controlName = controls[i].name.Split('_')[0];
            //SendMessage:通过目标名字查找对象调用其上方法名
            SendMessage(controlName, controls[i]);

            //遍历标签并写入TAG信息
            string tagName = controls[i].transform.Find("tag").GetComponent<InputField>().text;
            // Every component needs tag and markRecv children with an InputField; a missing one
            // throws here.
            string markRecvStr = controls[i].transform.Find("markRecv").GetComponent<InputField>().text;

            TagItem tagItem = new TagItem();
            tagItem.tag = tagName;
            tagItem.markRecv = markRecvStr;
            tagJsonData.tags.Add(tagItem);

        }

        //存储标签路径
        string tagPath = Path.Combine(Application.streamingAssetsPath, "Tags.json");
        // Tags.json sits beside the JsonData folder, so the deletion above leaves it alone; it is
        // overwritten on each save.
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(tagPath, tagJsonData);

        //获取标签json字符串数据
        string tagJsonString = JsonDataParseOrOverwrite.GetJsonFileStringData(tagPath);

        //获取设置配置文件信息
        XmlConfigManager configManager = Singleton<XmlConfigManager>.Instance;

        //判断是否远程控制
        string ip = configManager.GetBool("AutoGetRemoteTestToolIp") ? UnitySingleton<UdpMgr>.Instance.GetIp().ToString() : configManager.GetString("RemoteTestToolIp");
        // With AutoGetRemoteTestToolIp set, the target is UdpMgr.GetIp's local address, and
        // ToString throws if GetIp finds none; otherwise the configured address is used. The port
        // is always the configured string.
        string port = configManager.GetString("RemoteTestToolPort");

        // Sends the file as read back from disk, so the message matches exactly what was written.
        // SendTo runs as a coroutine with zero delay and sends nothing if the port is not an
        // integer.
        UnitySingleton<UdpMgr>.Instance.SendTo(tagJsonString, ip, port);

    }



    //每个组件对应存储
    void RemoteCloseCpmponent(GameObject obj)
    {
        // Copies each child's text as entered, with no validation; a missing child throws.
        RemoteCloseCpmponentJsonData data = new RemoteCloseCpmponentJsonData();
        data.name = obj.name;
        data.tag = obj.transform.Find("tag").GetComponent<InputField>().text;
        data.ip = obj.transform.Find("ip").GetComponent<InputField>().text;
        data.port = obj.transform.Find("port").GetComponent<InputField>().text;
        data.delay = obj.transform.Find("delay").GetComponent<InputField>().text;
        data.togHex = obj.transform.Find("togHex").GetComponent<Toggle>().isOn;
        data.command = obj.transform.Find("command").GetComponent<InputField>().text;
        data.markRecv = obj.transform.Find("markRecv").GetComponent<InputField>().text;
        //读取标签命名中的标签顺序信息，进行json文件转存而做出的处理
        string tagOrder = data.name.Split('_')[1].PadLeft(5, '0');
        // The part after the first underscore is padded to five digits, so SocketCpmponent_12 is
        // saved as 00012-SocketCpmponent_12.json and sorts after 00002-…; a name without an
        // underscore throws here.
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(Path.Combine(Application.streamingAssetsPath, "JsonData", tagOrder + "-" + data.name + ".json"), data);
    }

    void SerialPortCpmponent(GameObject obj)
    {
        // Same pattern as RemoteCloseCpmponent, with serial and baud in place of ip and port.
        SerialPortCpmponentJsonData data = new SerialPortCpmponentJsonData();
        data.name = obj.name;
        data.tag = obj.transform.Find("tag").GetComponent<InputField>().text;
        data.serial = obj.transform.Find("serial").GetComponent<InputField>().text;
        data.baud = obj.transform.Find("baud").GetComponent<InputField>().text;
        data.delay = obj.transform.Find("delay").GetComponent<InputField>().text;
        data.togHex = obj.transform.Find("togHex").GetComponent<Toggle>().isOn;
        data.command = obj.transform.Find("command").GetComponent<InputField>().text;
        data.markRecv = obj.transform.Find("markRecv").GetComponent<InputField>().text;
        string tagOrder = data.name.Split('_')[1].PadLeft(5, '0');
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(Path.Combine(Application.streamingAssetsPath, "JsonData", tagOrder + "-" + data.name + ".json"), data);

    }

    void SocketCpmponent(GameObject obj)
    {
        // Same fields as RemoteCloseCpmponent, saved as a SocketCpmponentJsonData.
        SocketCpmponentJsonData data = new SocketCpmponentJsonData();
        data.name = obj.name;
        data.tag = obj.transform.Find("tag").GetComponent<InputField>().text;
        data.ip = obj.transform.Find("ip").GetComponent<InputField>().text;
        data.port = obj.transform.Find("port").GetComponent<InputField>().text;
        data.delay = obj.transform.Find("delay").GetComponent<InputField>().text;
        data.togHex = obj.transform.Find("togHex").GetComponent<Toggle>().isOn;
        data.command = obj.transform.Find("command").GetComponent<InputField>().text;
        data.markRecv = obj.transform.Find("markRecv").GetComponent<InputField>().text;
        string tagOrder = data.name.Split('_')[1].PadLeft(5, '0');
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(Path.Combine(Application.streamingAssetsPath, "JsonData", tagOrder + "-" + data.name + ".json"), data);
    }

    void WOLComponent(GameObject obj)
    {
        // Saves no address or toggle fields, only tag, delay, command and markRecv.
        WOLComponentJsonData data = new WOLComponentJsonData();
        data.name = obj.name;
        data.tag = obj.transform.Find("tag").GetComponent<InputField>().text;
        data.delay = obj.transform.Find("delay").GetComponent<InputField>().text;
        data.command = obj.transform.Find("command").GetComponent<InputField>().text;
        data.markRecv = obj.transform.Find("markRecv").GetComponent<InputField>().text;
        string tagOrder = data.name.Split('_')[1].PadLeft(5, '0');
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(Path.Combine(Application.streamingAssetsPath, "JsonData", tagOrder + "-" + data.name + ".json"), data);
    }

    void MultipleInstructionCpmponent(GameObject obj)
    {
        // Saves only tag, command and markRecv.
        MultipleInstructionCpmponentData data = new MultipleInstructionCpmponentData();
        data.name = obj.name;
        data.tag = obj.transform.Find("tag").GetComponent<InputField>().text;
        data.command = obj.transform.Find("command").GetComponent<InputField>().text;
        data.markRecv = obj.transform.Find("markRecv").GetComponent<InputField>().text;
        string tagOrder = data.name.Split('_')[1].PadLeft(5, '0');
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(Path.Combine(Application.streamingAssetsPath, "JsonData", tagOrder + "-" + data.name + ".json"), data);
    }
}
