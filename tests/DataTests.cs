/*
 * Checks that panel data survives a save and reload, reaches a UDP listener on save, drives the
 * search filter and can be bulk-edited. Each test starts from Host.LoadMain, builds panels with
 * console click and type commands, and then reads the panels back in sibling order through
 * Host.Panels.
 */
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Gives the panel name, then each input field as name=text joined by bars, then the toggle
    /// states; the two joined parts sit side by side with no separator, so the string serves only
    /// for comparison.
    /// </summary>
    static string Describe(GameObject panel) => panel.name + ":" +
        string.Join("|", panel.transform.GetComponentsInChildren<InputField>().Select(f => f.name + "=" + f.text)) +
        string.Join("|", panel.transform.GetComponentsInChildren<Toggle>().Select(t => t.isOn));

    [Fact]
    public void SavedPanelsComeBackInOrderWhenSceneOneLoads()
    {
        Host.LoadMain();
        // The index i % 4 cycles the kinds, so panel i is named kind_i; for example, i = 6 picks
        // kinds[2] and gives WOLComponent_6.
        string[] kinds = { "SerialPortCpmponent", "SocketCpmponent", "WOLComponent", "MultipleInstructionCpmponent" };
        for (int i = 0; i < 12; i++)
        {
            string panel = kinds[i % 4] + "_" + i;
            Host.Do(Host.Create(kinds[i % 4]), $"type {Host.Path(panel, "tag")} tag{i}", $"type {Host.Path(panel, "markRecv")} mark{i}");
        }
        // One toggle and one baud value are moved off their defaults, so the comparison also
        // covers state that is not a tag.
        Host.Do($"toggle {Host.Path("SocketCpmponent_1", "togHex")} on", $"type {Host.Path("SerialPortCpmponent_0", "baud")} 115200", "click CanvasUIRoot/Save", "wait 0.1");
        string[] saved = Host.Panels().Select(Describe).ToArray();
        // Unlike LoadMain, Load keeps the JsonData files, so the reloaded scene must rebuild all
        // twelve panels from them in the same order.
        Host.Load(1);
        Assert.Equal(saved, Host.Panels().Select(Describe));
    }

    [Fact]
    public void SaveSendsTheTagsToTheRemoteTestTool()
    {
        using UdpClient listener = Host.Listen("RemoteTestToolPort");
        // The listener above is bound before the scene loads, so the datagram sent on save is not
        // missed; Receive throws after its 2 s timeout if nothing arrives.
        Host.LoadMain();
        Host.Do(Host.Create("WOLComponent"), $"type {Host.Path("WOLComponent_0", "tag")} door", $"type {Host.Path("WOLComponent_0", "markRecv")} open", "click CanvasUIRoot/Save", "wait 0.1");
        // Assert.Single requires exactly one tag item, one for the single panel created.
        TagItem item = Assert.Single(JsonConvert.DeserializeObject<TagJsonData>(Encoding.UTF8.GetString(Host.Receive(listener))).tags);
        Assert.Equal(("door", "open"), (item.tag, item.markRecv));
    }

    [Fact]
    public void SearchHidesPanelsWhoseTagLacksTheText()
    {
        Host.LoadMain();
        Host.Do(Host.Create("SocketCpmponent"), Host.Create("SocketCpmponent"),
            $"type {Host.Path("SocketCpmponent_0", "tag")} door", $"type {Host.Path("SocketCpmponent_1", "tag")} light", "type CanvasUIRoot/Search oo");
        // The search text oo occurs in door but not in light, so only the first panel stays
        // active.
        Assert.Equal(new[] { true, false }, Host.Panels().Select(p => p.activeSelf));
        // No text follows the path, so the search box becomes empty and every panel is shown
        // again.
        Host.Do("type CanvasUIRoot/Search ");
        Assert.Equal(new[] { true, true }, Host.Panels().Select(p => p.activeSelf));
    }

    [Fact]
    public void ModifyReplacesOnlyMatchingValuesAndClosesThePanel()
    {
        Host.LoadMain();
        Host.Do(Host.Create("SocketCpmponent"), Host.Create("SocketCpmponent"), Host.Create("SerialPortCpmponent"),
            $"type {Host.Path("SocketCpmponent_1", "ip")} 127.0.0.2", "click CanvasUIRoot/ModifyData",
            "type CanvasUIRoot/ModifyDataPanel/Ip/Old 127.0.0.1", "type CanvasUIRoot/ModifyDataPanel/Ip/New 127.0.0.3",
            "type CanvasUIRoot/ModifyDataPanel/Buad/Old 9600", "type CanvasUIRoot/ModifyDataPanel/Buad/New 115200",
            "click CanvasUIRoot/ModifyDataPanel/Modify");
        var panels = Host.Panels();
        Assert.Equal(new[] { "127.0.0.3", "127.0.0.2" }, panels.Take(2).Select(p => Host.Text(p, "ip")));
        // The serial device and port 6001 have no Old/New pair, so they keep their defaults.
        Assert.Equal(("/dev/ttyUSB0", "115200", "6001"), (Host.Text(panels[2], "serial"), Host.Text(panels[2], "baud"), Host.Text(panels[0], "port")));
        Transform modifyDataPanel = GameObject.Find("CanvasUIRoot").transform.Find("ModifyDataPanel");
        Assert.False(modifyDataPanel.gameObject.activeSelf);
        // Modify also empties every input of the modify panel.
        Assert.All(modifyDataPanel.GetComponentsInChildren<InputField>(), f => Assert.Equal("", f.text));
    }
}
