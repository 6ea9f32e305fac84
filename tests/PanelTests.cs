/*
 * Checks each panel kind end to end: creation defaults, deletion and renaming, and sending over
 * UDP, a serial line and Wake-on-LAN. The tests also cover firing a panel from an incoming UDP
 * message and chaining panels from a multi-instruction panel. Listeners are bound before LoadMain
 * so that nothing sent is missed, and wait commands give sends and delays time to run. Serial
 * traffic goes through a linked pseudo-terminal pair created by socat.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    static readonly string[] kinds = { "SerialPortCpmponent", "SocketCpmponent", "WOLComponent", "MultipleInstructionCpmponent" };

    [Fact]
    public void CreateButtonsAddPanelsWithScriptsAndDefaults()
    {
        Host.LoadMain();
        Scrollbar scrollbar = GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
        // The scrollbar is set to 1 first, so the final 0 shows that creating panels moved the
        // view to the other end.
        scrollbar.value = 1;
        Host.Do(kinds.Select(Host.Create).ToArray());
        Host.Do("wait 0.2");
        var panels = Host.Panels();
        // Each panel is named kind_index in creation order, for example SocketCpmponent_1.
        Assert.Equal(kinds.Select((kind, i) => kind + "_" + i), panels.Select(p => p.name));
        // The first MonoBehaviour on each panel must be the script whose class name equals its
        // kind.
        Assert.Equal(kinds, panels.Select(p => p.GetComponent<MonoBehaviour>().GetType().Name));
        Assert.All(panels, p => Assert.Equal("New tag", Host.Text(p, "tag")));
        Assert.Equal(("/dev/ttyUSB0", "9600", "0"), (Host.Text(panels[0], "serial"), Host.Text(panels[0], "baud"), Host.Text(panels[0], "delay")));
        Assert.Equal(("127.0.0.1", "6001"), (Host.Text(panels[1], "ip"), Host.Text(panels[1], "port")));
        Assert.Equal(0, scrollbar.value);
    }

    [Fact]
    public void DeleteRemovesThePanelAndRenamesTheRest()
    {
        Host.LoadMain();
        foreach (string tag in new[] { "a", "b", "c" })
        {
            // The expression tag[0] - 'a' gives 0, 1 and 2 for a, b and c, so each tag goes to the
            // panel just created.
            Host.Do(Host.Create("SocketCpmponent"), $"type {Host.Path("SocketCpmponent_" + (tag[0] - 'a'), "tag")} {tag}");
        }
        Host.Do($"click {Host.Path("SocketCpmponent_1", "btnDelete")}", "wait 0.2");
        // Deleting the middle panel renames the remaining ones so the indexes stay contiguous: c's
        // panel becomes SocketCpmponent_1.
        Assert.Equal(new[] { "SocketCpmponent_0", "SocketCpmponent_1" }, Host.Panels().Select(p => p.name));
        Assert.Equal(new[] { "a", "c" }, Host.Panels().Select(p => Host.Text(p, "tag")));
        // UIMgr's panel list must hold the same objects in the same order as Content's children.
        Assert.Equal(Host.Panels(), UnitySingleton<UIMgr>.Instance.GetAllComponent());
    }

    [Fact]
    public void SocketPanelSendsTextOrHexOverUdp()
    {
        using UdpClient listener = Host.Listen("defautPort");
        Host.LoadMain();
        Host.Do(Host.Create("SocketCpmponent"), $"type {Host.Path("SocketCpmponent_0", "command")} hello", $"click {Host.Path("SocketCpmponent_0", "btnSend")}", "wait 0.1");
        // In text mode the command is sent as its UTF-8 bytes.
        Assert.Equal("hello", Encoding.UTF8.GetString(Host.Receive(listener)));
        Host.Do($"toggle {Host.Path("SocketCpmponent_0", "togHex")} on", $"type {Host.Path("SocketCpmponent_0", "command")} 0a ff", $"click {Host.Path("SocketCpmponent_0", "btnSend")}", "wait 0.1");
        // With togHex on, the text 0a ff is parsed as space-separated hex into two raw bytes.
        Assert.Equal(new byte[] { 0x0a, 0xff }, Host.Receive(listener));
    }

    [Fact]
    public void SerialPanelWritesToThePortAndAMissingPortLogsAnError()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        using Process socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/A pty,raw,echo=0,link={dir}/B");
        try
        {
            // socat creates the links A and B only after it starts, so the test spins for up to
            // 5000 ms until both exist.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(dir + "/A") && File.Exists(dir + "/B"), 5000));
            using SerialPort device = new SerialPort(dir + "/B", 9600) { ReadTimeout = 2000 };
            // B is opened at 9600, the default baud shown in the create test, with a 2 s read
            // timeout, so a missing write fails rather than hangs.
            device.Open();
            Host.LoadMain();
            // Only the device path is changed; with hex on and the command left at its default,
            // the eight bytes 00 to 77 must arrive on B.
            Host.Do(Host.Create("SerialPortCpmponent"), $"type {Host.Path("SerialPortCpmponent_0", "serial")} {dir}/A",
                $"toggle {Host.Path("SerialPortCpmponent_0", "togHex")} on", $"click {Host.Path("SerialPortCpmponent_0", "btnSend")}", "wait 0.2");
            byte[] received = new byte[8];
            // Read may return fewer bytes than asked for, so the loop keeps reading until all
            // eight are in.
            for (int count = 0; count < received.Length;) count += device.Read(received, count, received.Length - count);
            Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77 }, received);

            Host.Do($"type {Host.Path("SerialPortCpmponent_0", "serial")} {dir}/missing", $"click {Host.Path("SerialPortCpmponent_0", "btnSend")}", "wait 0.2");
            // A path with no device behind it must log an error line that ends with that path.
            Assert.Contains("Error: 串口发送失败：" + dir + "/missing", Host.Log.ToString());
        }
        finally
        {
            // socat is killed in finally, so the pseudo-terminals are removed even when an
            // assertion fails.
            socat.Kill();
        }
    }

    [Fact]
    public void WakeOnLanSendsTheMagicPacketAndAMalformedMacLogsAnError()
    {
        using UdpClient listener = Host.Listen(9090);
        Host.LoadMain();
        Host.Do(Host.Create("WOLComponent"), $"click {Host.Path("WOLComponent_0", "btnSend")}", "wait 0.1");
        // The first send uses the default command, which must be rejected as a MAC and logged as
        // an error.
        Assert.Contains("Error: 魔术包发送失败", Host.Log.ToString());
        Host.Do($"type {Host.Path("WOLComponent_0", "command")} 00-11-22-33-44-55", $"click {Host.Path("WOLComponent_0", "btnSend")}", "wait 0.1");
        byte[] mac = { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55 };
        // The magic packet is 6 bytes of 0xff followed by the MAC repeated 16 times: 6 + 16 × 6 =
        // 102 bytes.
        Assert.Equal(Enumerable.Repeat((byte)0xff, 6).Concat(Enumerable.Repeat(mac, 16).SelectMany(b => b)), Host.Receive(listener));
    }

    [Fact]
    public void UdpMessageEqualToMarkRecvFiresOnlyThatPanel()
    {
        using UdpClient listener = Host.Listen("defautPort");
        Host.LoadMain();
        // Only panel 0 gets markRecv go; both panels keep the default sending settings, so a send
        // from either would reach the listener.
        Host.Do(Host.Create("SocketCpmponent"), Host.Create("SocketCpmponent"),
            $"type {Host.Path("SocketCpmponent_0", "markRecv")} go", $"type {Host.Path("SocketCpmponent_0", "command")} fired", "wait 0.1");
        using (UdpClient sender = new UdpClient())
        {
            // The text go is sent as 2 bytes to the port that the config gives under localport,
            // where the program receives.
            sender.Send(Encoding.UTF8.GetBytes("go"), 2, "127.0.0.1", Singleton<XmlConfigManager>.Instance.GetInt("localport"));
        }
        Host.Do("wait 0.3");
        // Panel 0's command, fired, must be what arrives.
        Assert.Equal("fired", Encoding.UTF8.GetString(Host.Receive(listener)));
        // Panel 1 is then called directly with an empty message, and nothing may be sent within
        // 0.1 s.
        Host.Panels()[1].GetComponent<SocketCpmponent>().SendTo("");
        Host.Do("wait 0.1");
        Assert.Equal(0, listener.Available);
    }

    [Fact]
    public void MultipleInstructionFiresTaggedPanelsInCommandOrderWithChainedDelays()
    {
        using UdpClient listener = Host.Listen("defautPort");
        Host.LoadMain();
        // The command b-0.3&a-0.2 names tagged panels in order with a delay each; the delays
        // chain, so B is due at 0.3 s and A at 0.5 s.
        Host.Do(Host.Create("SocketCpmponent"), Host.Create("SocketCpmponent"), Host.Create("MultipleInstructionCpmponent"),
            $"type {Host.Path("SocketCpmponent_0", "tag")} a", $"type {Host.Path("SocketCpmponent_0", "command")} A",
            $"type {Host.Path("SocketCpmponent_1", "tag")} b", $"type {Host.Path("SocketCpmponent_1", "command")} B",
            $"type {Host.Path("MultipleInstructionCpmponent_2", "command")} b-0.3&a-0.2", $"click {Host.Path("MultipleInstructionCpmponent_2", "btnSend")}", "wait 0.35");
        // At 0.35 s only B has arrived, and Available is 0 because A is still pending.
        Assert.Equal("B", Encoding.UTF8.GetString(Host.Receive(listener)));
        Assert.Equal(0, listener.Available);
        Host.Do("wait 0.3");
        // By 0.65 s the second delay has run out and A arrives.
        Assert.Equal("A", Encoding.UTF8.GetString(Host.Receive(listener)));

        // The multi-instruction panel is given tag b, which its own command names, so the send
        // must be refused with a log line and nothing sent.
        Host.Do($"type {Host.Path("MultipleInstructionCpmponent_2", "tag")} b", $"click {Host.Path("MultipleInstructionCpmponent_2", "btnSend")}", "wait 0.6");
        Assert.Contains("标签包含在多指令内", Host.Log.ToString());
        Assert.Equal(0, listener.Available);
    }
}
