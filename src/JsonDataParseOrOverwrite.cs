/*
 * Static helpers that move JSON between files, strings, a web URL and typed objects. File and
 * string reads deserialize with Newtonsoft's JsonConvert. The web read and the file write use
 * Unity's JsonUtility, so a type saved here must be a field-based [Serializable] class for its
 * data to appear in the output.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

public class JsonDataParseOrOverwrite
{

    /// <summary>
    /// 读取Json数据
    /// </summary>
    /// <param name="jsonFilePath"></param>
    /// <returns></returns>
    public static T GetJsonData<T>(string jsonFilePath) where T : class
    {

        // On a missing path the error is logged and null comes back, so callers must handle null.
        if (!File.Exists(jsonFilePath) && !Directory.Exists(jsonFilePath))
        {
            Debug.LogError(jsonFilePath + "  path does not exist");
            return null;
        }
        StreamReader sr = new StreamReader(jsonFilePath);

        string jsonStr = sr.ReadToEnd();
        sr.Close();
        if (jsonStr != null)
        {
            return JsonConvert.DeserializeObject<T>(jsonStr);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 读取Json文件并返回string数据
    /// </summary>
    /// <param name="jsonFilePath"></param>
    /// <returns></returns>
    public static string GetJsonFileStringData(string jsonFilePath)
    {
        if (!File.Exists(jsonFilePath) && !Directory.Exists(jsonFilePath))
        {
            Debug.LogError(jsonFilePath + "  path does not exist");
            // Unlike GetJsonData, a missing file gives an empty string rather than null.
            return "";
        }

        StreamReader sr = new StreamReader(jsonFilePath);

        string jsonStr = sr.ReadToEnd();
        sr.Close();

        return jsonStr;

    }

    /// <summary>
    /// 解析Json数据String
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public static T GetJsonDataFromString<T>(string jsonData) where T : class
    {
        // Null and empty input both give null without calling the deserializer; whitespace-only
        // text still reaches JsonConvert.
        if (jsonData != null && jsonData != "")
        {
            return JsonConvert.DeserializeObject<T>(jsonData);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 读取网络Json数据
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    public static T GetWebJsonData<T>(string url)
    {
        using UnityWebRequest webRequest = UnityWebRequest.Get(url);
        // The loop below spins the calling thread until the request finishes, so this call blocks
        // the frame; default(T) is returned only when the handler text is null.
        webRequest.SendWebRequest();
        while (!webRequest.isDone) ;

        string json = webRequest.downloadHandler.text;
        if (json != null)
        {
            return JsonUtility.FromJson<T>(json);
        }
        else
        {
            return default(T);
        }
    }

    /// <summary>
    /// 重写Json文件
    /// </summary>
    public static void OverwriteOrNewJsonData(string jsonFilePath, object obj)
    {
        //把实体类对象转换为json字符串
        //参数1：要序列化的对象  参数2：是否带排版
        //用该方法序列化自定义类时 不支持默认属性进行初始化
        //并且不支持将属性字典容器
        string jsonStr = JsonUtility.ToJson(obj, true);
        //写字符串到文件中
        if (string.IsNullOrEmpty(jsonStr))
        {
            // If serialization yields null or empty text, nothing is written and any existing file
            // keeps its content.
            Debug.LogError("Json conversion failed");
            return;
        }

        // WriteAllText creates the file or replaces its whole content, which is how one method
        // serves both to overwrite and to create.
        File.WriteAllText(jsonFilePath, jsonStr);
    }

}
