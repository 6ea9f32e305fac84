/*
 * A UI row that chains other rows. Its command text lists "&"-separated entries of the form
 * tag-seconds. Send finds each row whose tag field matches an entry and plays their Send methods
 * in order through a DOTween sequence. Send runs from the row's button, or when UdpMgr raises a
 * message equal to markRecv. The handler is added in Awake and removed on destroy or quit. Each
 * target's type is read from the GameObject name that UIMgr gives it.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MultipleInstructionCpmponent : MonoBehaviour
{
    private InputField command;
    private InputField tag;
    private InputField markRecv;
    private void Awake()
    {
        transform.Find("btnDelete").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
            // Destroy only takes effect at the end of the frame, and ResetComponentName renumbers
            // after a 0.1 s delay, so the removed row is no longer counted.
            UnitySingleton<UIMgr>.Instance.ResetComponentName();
        });
        tag = transform.Find("tag").GetComponent<InputField>();
        tag.text = "New tag";
        markRecv = transform.Find("markRecv").GetComponent<InputField>();
        command = transform.Find("command").GetComponent<InputField>();
        command.text = "";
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
        // A blank markRecv never matches, so such a row only sends from its button.
        if (!string.IsNullOrEmpty(markRecv.text)&&markRecv.text== message)
        {
            Send();
        }
    }
    public void Send()
    {
        List<GameObject> allComponents = UnitySingleton<UIMgr>.Instance.GetAllComponent();
        // There is one entry per step, e.g. "12-10.0&lamp-2"; entries without '-' are skipped
        // below.
        List<string> allCommand = command.text.Split("&").ToList();
        List<GameObject> needSendCommandsObjs = new List<GameObject>();
        List<string> needSendTypes = new List<string>();
        List<float> needSendDelays = new List<float>();
        // The outer loop walks the command text, so sends are queued in the order written there.
        for (int j = 0; j < allCommand.Count; j++)
        {
            for (int i = 0; i < allComponents.Count; i++)
            {
                string markStr = allComponents[i].transform.Find("tag").GetComponent<InputField>().text;
                // 12-10.0 
                if (allCommand[j].Contains("-"))
                {
                    // Splitting at the last '-' lets a tag contain dashes: "a-b-1.5" gives tag
                    // "a-b" and seconds "1.5".
                    string secondsStr = allCommand[j].Substring(allCommand[j].LastIndexOf('-') + 1);
                    string markStrMulti = allCommand[j].Substring(0, allCommand[j].LastIndexOf('-'));

                    //排除其中带有多指令的情况
                    if (secondsStr.Length > 0 && markStrMulti.Length > 0)
                    {
                        // If an entry names this row's own tag, an error is logged and the method
                        // returns before any sequence is built, so nothing is sent.
                        if (tag.text == markStrMulti)
                        {
                            Debug.LogError(System.DateTime.Now.ToString("T") + "-->" + " “"+markStrMulti.ChangeColor(ColorType.magenta) + "”标签包含在多指令内");
                            return;
                        }
                        // Every row with a matching tag is queued, each with that entry's delay;
                        // an entry whose delay does not parse is dropped.
                        if (markStrMulti == markStr && float.TryParse(secondsStr, out float delay))
                        {
                            needSendCommandsObjs.Add(allComponents[i]);
                            // "SocketCpmponent_3" gives "SocketCpmponent", the key used by the
                            // switch below.
                            needSendTypes.Add(allComponents[i].name.Split("_")[0]);
                            needSendDelays.Add(delay);
                        }
                    }
                }
            }
        }
        Sequence sequence = DOTween.Sequence();
        for (int i = 0; i < needSendTypes.Count; i++)
        {
            int index = i;
            // Appended calls run back to back, so delays add up: "a-1&b-2" fires a at 1 s and b at
            // 3 s. index is copied so that each closure keeps its own slot.
            sequence.Append(DOVirtual.DelayedCall(needSendDelays[index], () =>
            {
                switch (needSendTypes[index])
                {
                    case "SerialPortCpmponent":
                        needSendCommandsObjs[index].GetComponent<SerialPortCpmponent>().Send();
                        break;
                    case "SocketCpmponent":
                        needSendCommandsObjs[index].GetComponent<SocketCpmponent>().Send();
                        break;
                    case "WOLComponent":
                        needSendCommandsObjs[index].GetComponent<WOLComponent>().Send();
                        break;
                    case "MultipleInstructionCpmponent":
                        needSendCommandsObjs[index].GetComponent<MultipleInstructionCpmponent>().Send();
                        break;
                    default:
                        break;
                }
            },true));
        }
    }
}
