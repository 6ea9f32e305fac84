/*
 * Sends a command to a serial port after a delay, on a coroutine so SendTo returns at once;
 * failures inside the send are logged, not thrown.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends a panel's command to a serial port: the port is opened for each send and closed after it.
/// </summary>
public class SerialPortMgr : UnitySingleton<SerialPortMgr>
{
    public void SendTo(string serial, string baud, string command, string delay, string isHex)
    {
        //协程发送
        StartCoroutine(Send(serial, baud, command, delay, isHex));
    }

    IEnumerator Send(string serial, string baud, string command, string delay, string isHex)
    {
        // The delay is in seconds, e.g. "0.5" waits half a second before the port is touched.
        yield return new WaitForSeconds(float.Parse(delay));

        try
        {
            // Only the exact string "true" selects hex, so "True" sends the command's text as
            // UTF-8.
            byte[] bytes = isHex == "true" ? DataProcessing.StringToHexBytes(command) : Encoding.UTF8.GetBytes(command);
            using (SerialPort port = new SerialPort(serial, int.Parse(baud)))
            {
                port.Open();
                port.Write(bytes, 0, bytes.Length);
            }
            Debug.Log(DateTime.Now.ToString("T") + "--> 发送串口数据 " + CustomTextAttribute.ChangeColor(command, ColorType.yellow) + " To " + CustomTextAttribute.ChangeColor(serial + ":" + baud, ColorType.cyan));
        }
        catch (Exception ex)
        {
            Debug.LogError("串口发送失败：" + serial + " " + ex.Message);
        }
    }
}
