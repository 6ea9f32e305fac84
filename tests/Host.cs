/*
 * Drives the program for the tests through one shared static state: the captured console, the
 * loaded scene and the saved JSON files. For that reason test parallelization is switched off.
 * Tests load a scene, feed console lines to Engine.Execute through Do, and then inspect panels or
 * UDP traffic with the helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's own registration, scene loads behind the licence check, console commands, and
/// what Debug printed since the last load.
/// </summary>
static class Host
{
    public const string Content = "CanvasUIRoot/Scroll View/Viewport/Content";
    public static readonly StringWriter Log = new StringWriter();

    static Host()
    {
        // Redirecting Console lets tests search Log for printed messages, such as error lines.
        System.Console.SetOut(Log);
        Program.Register();
    }

    public static void Load(int scene)
    {
        Log.GetStringBuilder().Clear();
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Scene 1 with no saved panels.</summary>
    public static void LoadMain()
    {
        // Deleting every file under StreamingAssets/JsonData makes scene 1 start with no saved
        // panels.
        foreach (string file in Directory.GetFiles(System.IO.Path.Combine(Application.streamingAssetsPath, "JsonData"))) File.Delete(file);
        Load(1);
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Engine.Execute(line);
    }

    public static string Create(string kind) => "click CanvasUIRoot/CreateComponent/" + kind;

    /// <summary>The quoted console path of a panel's field.</summary>
    public static string Path(string panel, string field) => $"\"{Content}/{panel}/{field}\"";

    public static List<GameObject> Panels()
    {
        // The panels are Content's children in sibling order, and the tests compare them by index.
        Transform content = GameObject.Find("Content").transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject).ToList();
    }

    public static string Text(GameObject panel, string field) => panel.transform.Find(field).GetComponent<InputField>().text;

    /// <summary>
    /// The 2000 ms ReceiveTimeout makes Receive throw a SocketException instead of blocking when
    /// nothing arrives.
    /// </summary>
    public static UdpClient Listen(int port) => new UdpClient(new IPEndPoint(IPAddress.Loopback, port)) { Client = { ReceiveTimeout = 2000 } };

    /// <summary>
    /// Reads the port number from the XML config under the given key, for example defautPort.
    /// </summary>
    public static UdpClient Listen(string configKey) => Listen(Singleton<XmlConfigManager>.Instance.GetInt(configKey));

    public static byte[] Receive(UdpClient client)
    {
        // UdpClient.Receive fills from with the sender's endpoint, and only the payload is
        // returned.
        IPEndPoint from = null;
        return client.Receive(ref from);
    }
}
