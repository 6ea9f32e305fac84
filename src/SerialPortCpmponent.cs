/*
 * A UI row that sends its command to a serial port through SerialPortMgr, either from its send
 * button or when UdpMgr raises a message equal to its markRecv text. Awake fills the port and baud
 * fields from XmlConfigManager and subscribes to the message event. OnDestroy and
 * OnApplicationQuit remove the handler, skipping the removal when UdpMgr is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerialPortCpmponent : MonoBehaviour
{
    private InputField serial;
    private InputField baud;
    private InputField delay;
    private InputField command;
    private InputField tag;
    private InputField markRecv;
    private Toggle togHex;
    private void Awake()
    {
        transform.Find("btnDelete").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
            UnitySingleton<UIMgr>.Instance.ResetComponentName();
        });
        XmlConfigManager configManager = Singleton<XmlConfigManager>.Instance;
        tag = transform.Find("tag").GetComponent<InputField>();
        tag.text = "New tag";
        markRecv = transform.Find("markRecv").GetComponent<InputField>();

        serial = transform.Find("serial").GetComponent<InputField>();
        // Port and baud defaults come from configuration; UIMgr overwrites these fields afterwards
        // when it restores a row from JSON.
        serial.text = configManager.GetString("defautCom");
        baud = transform.Find("baud").GetComponent<InputField>();
        baud.text = configManager.GetString("defautBaud");
        delay = transform.Find("delay").GetComponent<InputField>();
        delay.text = "0";
        togHex = transform.Find("togHex").GetComponent<Toggle>();
        command = transform.Find("command").GetComponent<InputField>();
        command.text = "00 11 22 33 44 55 66 77";
        transform.Find("btnSend").GetComponent<Button>().onClick.AddListener(Send);
        UnitySingleton<UdpMgr>.Instance.onMessageChangeHandle += SendTo;
    }
    private void OnDestroy()
    {
        if (UnitySingleton<UdpMgr>.Instance == null) return;
        UnitySingleton<UdpMgr>.Instance.onMessageChangeHandle -= SendTo;
    }
    private void OnApplicationQuit()
    {
        if (UnitySingleton<UdpMgr>.Instance == null) return;
        UnitySingleton<UdpMgr>.Instance.onMessageChangeHandle -= SendTo;
    }
    public void SendTo(string message)
    {
        // A blank markRecv never matches, which turns off triggering by message for this row.
        if (!string.IsNullOrEmpty(markRecv.text) && markRecv.text == message)
        {
            Send();
        }
    }
    public void Send()
    {
        // Every field goes as text, including the hex toggle as "true" or "false"; turning them
        // into values is left to SerialPortMgr.
        UnitySingleton<SerialPortMgr>.Instance.SendTo(serial.text, baud.text, command.text, delay.text, togHex.isOn ? "true" : "false");
    }
}
