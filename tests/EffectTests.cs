/*
 * Checks the timing of the UI animations and the JSON file and web helpers. The animation tests
 * advance time with wait commands or Engine.Frame and then compare scale, CanvasGroup alpha and
 * the root's blocksRaycasts. The JSON test writes a temporary file, reads it back by path, from a
 * string and from a local HTTP server, and then checks how a missing file is handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void ClickEffectShrinksOnPressAndPopsBackOnRelease()
    {
        Host.LoadMain();
        Transform button = GameObject.Find("SocketCpmponent").transform;
        OnClickEffect effect = button.GetComponent<OnClickEffect>();
        effect.OnPointerDown(null);
        Host.Do("wait 0.15");
        // After 0.15 s of the press tween, scale x is 0.7 to three decimal places.
        Assert.Equal(0.7f, button.localScale.x, 3);
        effect.OnPointerUp(null);
        float largest = 0;
        // Scale is sampled once per frame after release: a peak above 1 shows the overshoot, and
        // the last sample must have settled at 1.
        for (int i = 0; i < 10; i++)
        {
            Engine.Frame();
            largest = Math.Max(largest, button.localScale.x);
        }
        Assert.True(largest > 1, "OutBack overshoots");
        Assert.Equal(1f, button.localScale.x, 3);
    }

    [Fact]
    public void TransitionsFadeScaleBlockInputAndCompleteOnce()
    {
        Host.LoadMain();
        Transform root = GameObject.Find("CanvasUIRoot").transform;
        GameObject panel = root.Find("ModifyDataPanel").gameObject, last = root.Find("Search").gameObject, next = root.Find("Save").gameObject;
        int calls = 0;
        // The variable calls counts completion callbacks, so each transition must fire its
        // callback exactly once, bringing the count to 1, 2, 3 and then 4.
        UITransitionManager.Instance.ShowSinglePanel(panel, () => calls++);
        CanvasGroup rootGroup = root.GetComponent<CanvasGroup>();
        // Right after ShowSinglePanel, the panel is already active but starts at scale 0.85 and
        // alpha 0, and the root CanvasGroup blocks input until the tween ends.
        Assert.Equal((true, 0.85f, 0f, false), (panel.activeSelf, panel.transform.localScale.x, panel.GetComponent<CanvasGroup>().alpha, rootGroup.blocksRaycasts));
        Host.Do("wait 0.3");
        // Scale is rounded because the tween's final value may carry float error.
        Assert.Equal((1f, 1f, true, 1), (MathF.Round(panel.transform.localScale.x, 3), panel.GetComponent<CanvasGroup>().alpha, rootGroup.blocksRaycasts, calls));

        UITransitionManager.Instance.HideSinglePanel(panel, () => calls++);
        Assert.False(rootGroup.blocksRaycasts);
        Host.Do("wait 0.3");
        // After hiding, the panel is inactive with alpha 0, its scale is reset to 1 for the next
        // show, and input is enabled again.
        Assert.Equal((false, 1f, 0f, true, 2), (panel.activeSelf, panel.transform.localScale.x, panel.GetComponent<CanvasGroup>().alpha, rootGroup.blocksRaycasts, calls));

        UITransitionManager.Instance.ShowNextPanel(last, next, () => calls++);
        Assert.False(rootGroup.blocksRaycasts);
        Host.Do("wait 0.25");
        Assert.Equal((0f, 1f, true, 3), (last.GetComponent<CanvasGroup>().alpha, next.GetComponent<CanvasGroup>().alpha, rootGroup.blocksRaycasts, calls));

        // AppendDoTween drops the scale to 0.7 at once and grows it back to 1 within 0.3 s.
        UITransitionManager.Instance.AppendDoTween(next.transform, () => calls++);
        Assert.Equal(0.7f, next.transform.localScale.x, 3);
        Host.Do("wait 0.3");
        Assert.Equal((1f, 4), (MathF.Round(next.transform.localScale.x, 3), calls));
    }

    [Fact]
    public void JsonHelpersReadWhatWasWrittenFromFileStringAndWeb()
    {
        // No scene is loaded here, so Log is cleared by hand before looking for the missing-path
        // message.
        Host.Log.GetStringBuilder().Clear();
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "tags.json");
        JsonDataParseOrOverwrite.OverwriteOrNewJsonData(path, new TagJsonData { tags = new List<TagItem> { new TagItem { tag = "door", markRecv = "open" } } });
        Assert.Equal("open", JsonDataParseOrOverwrite.GetJsonData<TagJsonData>(path).tags[0].markRecv);
        string text = JsonDataParseOrOverwrite.GetJsonFileStringData(path);
        Assert.Equal("door", JsonDataParseOrOverwrite.GetJsonDataFromString<TagJsonData>(text).tags[0].tag);

        // A missing file gives null from GetJsonData and an empty string from
        // GetJsonFileStringData, and the log must mention the missing path.
        Assert.Null(JsonDataParseOrOverwrite.GetJsonData<TagJsonData>(path + ".missing"));
        Assert.Equal("", JsonDataParseOrOverwrite.GetJsonFileStringData(path + ".missing"));
        Assert.Contains("path does not exist", Host.Log.ToString());

        using HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:6004/");
        server.Start();
        // The background task answers a single request with the file's text, and GetWebJsonData
        // must fetch and parse it.
        Task.Run(() =>
        {
            HttpListenerContext context = server.GetContext();
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(text));
            context.Response.Close();
        });
        Assert.Equal("open", JsonDataParseOrOverwrite.GetWebJsonData<TagJsonData>("http://127.0.0.1:6004/tags.json").tags[0].markRecv);
    }
}
