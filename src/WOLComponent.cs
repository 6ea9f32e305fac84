/*
 * A UI row that passes its command text, "New mac" by default, and its delay to
 * UdpMgr.RemoteWakeUp, either from its send button or when UdpMgr raises a message equal to its
 * markRecv text. It subscribes to the message event in Awake and unsubscribes on destroy or quit,
 * skipping the removal when UdpMgr is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class WOLComponent : MonoBehaviour
{
    private InputField delay;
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
        tag = transform.Find("tag").GetComponent<InputField>();
        tag.text = "New tag";
        markRecv = transform.Find("markRecv").GetComponent<InputField>();
        delay = transform.Find("delay").GetComponent<InputField>();
        delay.text = "0";
        command = transform.Find("command").GetComponent<InputField>();
        command.text = "New mac";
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
        // A blank markRecv never matches, so such a row fires only from its button.
        if (!string.IsNullOrEmpty(markRecv.text) && markRecv.text == message)
        {
            Send();
        }
    }
    public void Send()
    {
        // Both values are passed as text.
        UnitySingleton<UdpMgr>.Instance.RemoteWakeUp(command.text, delay.text);
    }
}
