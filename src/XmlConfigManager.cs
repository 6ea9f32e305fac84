/*
 * Loads Config.xml once, when Instance is first used, and reads child elements of the root by
 * name.
 */
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Settings from StreamingAssets/Config.xml: one element a key under the root.
/// </summary>
public class XmlConfigManager : Singleton<XmlConfigManager>
{
    private readonly XmlDocument document = new XmlDocument();

    public XmlConfigManager()
    {
        document.Load(Path.Combine(Application.streamingAssetsPath, "Config.xml"));
    }

    public string GetString(string key)
    {
        // A missing key gives null, which GetBool and GetInt pass to Parse, which throws.
        return document.DocumentElement[key]?.InnerText;
    }

    public bool GetBool(string key)
    {
        return bool.Parse(GetString(key));
    }

    public int GetInt(string key)
    {
        return int.Parse(GetString(key));
    }
}
