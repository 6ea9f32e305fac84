/*
 * Runs one UDP socket for the app's messaging, plus Wake-on-LAN sending. Start binds the socket
 * and starts a background thread that polls it, queuing each datagram as UTF-8 text. Update drains
 * that queue on the main thread and passes each message to onMessageChangeHandle. Sends go through
 * coroutines that wait the given delay, then send text or hex bytes from the same socket; wake-up
 * packets use their own UdpClient.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class UdpMgr : UnitySingleton<UdpMgr>
{

    /// <summary>
    /// Udp返回默认网口
    /// </summary>
    private Socket udpHandle;

    private Thread receiveHandle;
    /// <summary>
    /// Shared by the receive thread, which enqueues, and Update, which dequeues; the concurrent
    /// queue lets both sides work without locks.
    /// </summary>
    private ConcurrentQueue<string> udpMessage;

    /// <summary>
    /// Invoked on the main thread from Update, once per received message, in arrival order.
    /// </summary>
    public Action<string> onMessageChangeHandle;

    public string listerIp;

    void Start()
    {
        udpMessage = new ConcurrentQueue<string>();

        //配置文件信息
        XmlConfigManager config = Singleton<XmlConfigManager>.Instance;

        //默认UDP
        udpHandle = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        // With autoIp set, the address comes from GetIp. If that returns null, Start returns
        // early: the socket stays unbound and no receive thread starts. A malformed localip makes
        // IPAddress.Parse throw.
        IPAddress ipAddress = config.GetBool("autoIp") ? GetIp() : IPAddress.Parse(config.GetString("localip"));
        if (ipAddress == null)
        {
            return;
        }

        udpHandle.Bind(new IPEndPoint(ipAddress, config.GetInt("localport")));

        receiveHandle = new Thread(OnReceiveHandle);
        receiveHandle.Start();
        // The start log is delayed 0.1 s through Invoke, which finds StartListen by name, so
        // renaming that method silently breaks the call.
        Invoke("StartListen", 0.1f);
    }




    void Update()
    {
        if (udpMessage.Count > 0)
        {
            try
            {
                // Drains only the count present on entry, so messages arriving meanwhile wait for
                // the next frame and a busy sender cannot hold Update in the loop.
                int messageCount = udpMessage.Count;
                for (int i = 0; i < messageCount; i++)
                {
                    if (udpMessage.TryDequeue(out string strLabel))
                    {
                        Debug.Log(DateTime.Now.ToString("T") + "--> 接收到Udp标签: " + CustomTextAttribute.ChangeColor(strLabel, ColorType.yellow));
                        // An exception from a handler ends this frame's loop and is swallowed;
                        // messages not yet dequeued stay for the next frame.
                        onMessageChangeHandle?.Invoke(strLabel);
                    }
                }
            }
            catch (Exception e)
            {
                
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Abort stops the polling thread, whose loop never ends on its own; closing the socket
        // then frees the bound port.
        receiveHandle?.Abort();
        udpHandle?.Close();
    }


    #region 发送数据

    public IPAddress GetIp()
    {
        // Returns the first IPv4 address of this host whose text contains a fixed prefix, in the
        // order DNS lists them, or null if none does.
        IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
        for (int i = 0; i < addresses.Length; i++)
        {
            if (addresses[i].AddressFamily == AddressFamily.InterNetwork && addresses[i].ToString().Contains("192.168."))
            {
                return addresses[i];
            }
        }
        return null;

    }

    void StartListen()
    {
        Debug.Log(DateTime.Now.ToString("T") + "--> 开始监听：" + CustomTextAttribute.ChangeColor((udpHandle.LocalEndPoint.ToString()), ColorType.cyan));
    }

    /// <summary>
    /// 接收数据线程处理方法
    /// </summary>
    void OnReceiveHandle()
    {
        while (true)
        {
            if (udpHandle != null)
            {
                // Polling Available with a 1 ms sleep means Receive is called only when data is
                // waiting, so it does not block the thread.
                int available = udpHandle.Available;
                if (available > 0)
                {
                    try
                    {
                        // Receive fills at most Available bytes and returns how many it got; only
                        // those bytes are copied and decoded.
                        byte[] buf = new byte[available];

                        var len = udpHandle.Receive(buf);

                        var validData = new byte[len];
                        Array.Copy(buf, validData, len);

                        var msg = Encoding.UTF8.GetString(validData);

                        // Empty datagrams are dropped, and receive errors are swallowed so polling
                        // continues.
                        if (!string.IsNullOrEmpty(msg))
                        {
                            udpMessage.Enqueue(msg);
                        }

                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// delay is in seconds as text and is parsed with float.Parse at the start of the coroutine, so
    /// a non-numeric delay ends it with an exception before anything is sent.
    /// </summary>
    public void SendTo(string msg, string ip, string port, string delay = "0", bool isHex = false)
    {
        //协程发送
        StartCoroutine(Send(msg, ip, port, delay,isHex));
    }

    IEnumerator Send(string msg, string ip, string port, string delay,bool isHex = false)
    {
        yield return new WaitForSeconds(float.Parse(delay));

        byte[] bytes;

        if (isHex)
        {
            // Hex mode hands the text to DataProcessing.StringToHexBytes for the payload;
            // otherwise the text is sent as UTF-8.
            bytes = DataProcessing.StringToHexBytes(msg);
        }
        else
        {
            bytes = Encoding.UTF8.GetBytes(msg);
        }

        // A port that isn't an integer sends and logs nothing; a malformed ip makes
        // IPAddress.Parse throw.
        if (int.TryParse(port, out int pt))
        {
            // Sending from udpHandle means replies arrive at its bound port and flow into the
            // receive queue.
            IPEndPoint IPEndPoint = new IPEndPoint(IPAddress.Parse(ip), pt);
            udpHandle.SendTo(bytes, IPEndPoint);
            Debug.Log(DateTime.Now.ToString("T") + "--> 发送udp数据 " + CustomTextAttribute.ChangeColor(msg, ColorType.yellow) +" To "+ CustomTextAttribute.ChangeColor(IPEndPoint.ToString(),ColorType.cyan));
        }
    }
    #endregion



    #region WOL唤醒


    public void RemoteWakeUp(string Mac, string delay)
    {
        //协程发送
        StartCoroutine(wakeup(Mac, delay));
    }

    IEnumerator wakeup(string Mac, string delay)
    {
        yield return new WaitForSeconds(float.Parse(delay));

        try
        {
            //MAC地址一串的字节数组
            byte[] bytes = strToHexByte(Mac);
            // In auto mode the UdpClient binds an OS-chosen local endpoint; otherwise it binds the
            // configured mac_local_ip and port. The configured endpoint is parsed in both modes,
            // so an invalid mac_local_ip throws even in auto mode and lands in the catch below.
            bool isAutoGetIpForMac = Singleton<XmlConfigManager>.Instance.GetBool("mac_local_ip_isAutoGet");
            //本地发送udp的ip+端口
            IPEndPoint udpIpEndPoint = new IPEndPoint(IPAddress.Parse(Singleton<XmlConfigManager>.Instance.GetString("mac_local_ip")), Singleton<XmlConfigManager>.Instance.GetInt("mac_local_port"));
            using UdpClient udpClient = isAutoGetIpForMac ? new UdpClient() : new UdpClient(udpIpEndPoint);

            //端口号指定为9090
            udpClient.Connect(IPAddress.Parse(Singleton<XmlConfigManager>.Instance.GetString("mac_broadcast_ip")), 9090);

            //魔术包长度102字节
            byte[] dataByte = new byte[102];
            //报文前六个位置：“FF”值
            for (int i = 0; i < 6; i++)
            {
                // Magic packet layout is 6 bytes of 0xFF, then the MAC repeated 16 times. The
                // offset i*6 runs from 6 to 96, so the last copy fills bytes 96..101.
                dataByte[i] = 255;
            }
            //后面96个字节存储目标主机MAC地址
            for (int i = 1; i <= 16; i++)
            {
                //i*6位置依次加入mac地址字节（共拷贝16次）
                for (int j = 0; j < 6; j++)
                {
                    // bytes must hold at least 6 entries; a shorter MAC string throws
                    // IndexOutOfRange here, which the catch below logs.
                    dataByte[i * 6 + j] = bytes[j];
                }

            }

            //发送udp数据报文
            udpClient.Send(dataByte, dataByte.Length);
            Debug.Log(DateTime.Now.ToString("T") + "--> " +CustomTextAttribute.ChangeColor(udpClient.Client.LocalEndPoint.ToString(), ColorType.green) + "发送唤醒魔术包 Mac地址："+ CustomTextAttribute.ChangeColor(Mac,ColorType.cyan));

            udpClient.Close();
        }
        catch (Exception ex)
        {
            // Failures after the delay, including parse and send errors, are logged rather than
            // thrown, so the coroutine just ends.
            Debug.LogError("魔术包发送失败：" + ex.Message);
        }

    }

    byte[] strToHexByte(string hexString)
    {

        //将0-9a-f的字符转换位byte类型的数字
        if(hexString.Contains("-") || hexString.Contains(" "))
        {
            // Strips dash and space separators, so 1A-2B and 1A 2B both become 1A2B.
            hexString = hexString.Replace("-", "");
            hexString = hexString.Replace(" ", "");
        }

        if ((hexString.Length % 2) != 0)
        {
            // Odd lengths get a trailing space so the halving below covers every character; the
            // last pair then contains that space.
            hexString += " ";
        }
        byte[] returnBytes = new byte[hexString.Length / 2];

        for (int i = 0; i < returnBytes.Length; i++)
        {
            //每两位转换成byte类型的数据，如String 1A 转换后变成byte 10进制变成 ：26
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        }
        return returnBytes;
    }


    #endregion

}
