/*
 * A UI row that sends its command text through UdpMgr to the entered IP and port, either from its
 * send button or when UdpMgr raises a message equal to its markRecv text. Awake fills IP and port
 * from XmlConfigManager and subscribes to the message event. OnDestroy and OnApplicationQuit
 * unsubscribe, skipping the removal when UdpMgr is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocketCpmponent : MonoBehaviour
{
    private InputField ip;
    private InputField port;
    private InputField delay;
    private Toggle togHex;
    private InputField command;
    private InputField tag;
    private InputField markRecv;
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
        ip = transform.Find("ip").GetComponent<InputField>();
        ip.text = configManager.GetString("defautIp");
        port = transform.Find("port").GetComponent<InputField>();
        port.text = configManager.GetString("defautPort");
        delay = transform.Find("delay").GetComponent<InputField>();
        delay.text = "0";
        togHex = transform.Find("togHex").GetComponent<Toggle>();
        command = transform.Find("command").GetComponent<InputField>();
        command.text = "New command";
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
        // A blank markRecv never matches, so such a row sends only from its button.
        if (!string.IsNullOrEmpty(markRecv.text) && markRecv.text == message)
        {
            Send();
        }
    }
    public void Send()
    {
        // Unlike the serial row, the hex toggle is passed as a bool, while ip, port and delay stay
        // as text.
        UnitySingleton<UdpMgr>.Instance.SendTo(command.text, ip.text, port.text, delay.text, togHex.isOn);
    }
}
