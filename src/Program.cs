/*
 * Registers the scene builders and component prefabs, requests scene 0 and hands control to the
 * console player, which runs frames until input ends or quit. Scenes are trees of named children,
 * so console paths such as CanvasUIRoot/ModifyDataPanel/COM/Old reach them. One kinds list names
 * both the prefab paths and the create buttons.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes and panel prefabs the scripts look up, loads the registration
/// scene and runs the console player.
/// </summary>
public static class Program
{
    /// <summary>
    /// Names both a prefab path under Prefabs/Components and a button under CreateComponent.
    /// </summary>
    static readonly string[] kinds = { "SerialPortCpmponent", "SocketCpmponent", "WOLComponent", "MultipleInstructionCpmponent" };

    public static void Main()
    {
        // Must come first: LoadScene only records index 0, and the first frame that Play runs then
        // calls the builder registered here.
        Register();
        SceneManager.LoadScene(0);
        Engine.Play(Console.In);
    }

    public static void Register()
    {
        SceneManager.AddScene(0, BuildRegistrationScene);
        SceneManager.AddScene(1, BuildMainScene);
        foreach (string kind in kinds)
        {
            // Resources.Add detaches each prefab from the scene roots, so prefabs are neither
            // updated nor shown.
            Resources.Add("Prefabs/Components/" + kind, BuildPrefab(kind));
        }
    }

    static void BuildRegistrationScene()
    {
        GameObject root = new GameObject("RegistrationManagement");
        GameObject chekPanel = Child(root, "chekPanel");
        // The panel starts inactive, so console commands on its fields are refused until something
        // activates it.
        chekPanel.SetActive(false);
        // Setting the fields after AddComponent still works because Awake is held back while a
        // scene is built and runs only after this method returns.
        RegistrationManagement registration = root.AddComponent<RegistrationManagement>();
        registration.chekPanel = chekPanel;
        registration.inputField = Child(chekPanel, "inputField").AddComponent<InputField>();
        registration.sureBtn = Child(chekPanel, "sureBtn").AddComponent<Button>();
    }

    static void BuildMainScene()
    {
        GameObject root = new GameObject("CanvasUIRoot");
        root.AddComponent<UIMgr>();
        Child(root, "ModifyData").AddComponent<Button>();
        GameObject modifyDataPanel = Child(root, "ModifyDataPanel");
        modifyDataPanel.AddComponent<ModifyData>();
        // Each of the four names gets an Old and a New input field, e.g. ModifyDataPanel/Ip/New.
        foreach (string field in new[] { "COM", "Buad", "Ip", "Port" })
        {
            GameObject pair = Child(modifyDataPanel, field);
            Child(pair, "Old").AddComponent<InputField>();
            Child(pair, "New").AddComponent<InputField>();
        }
        Child(modifyDataPanel, "Modify").AddComponent<Button>();
        GameObject createComponent = Child(root, "CreateComponent");
        foreach (string kind in kinds)
        {
            GameObject button = Child(createComponent, kind);
            button.AddComponent<Button>();
            button.AddComponent<OnClickEffect>();
        }
        GameObject scrollView = Child(root, "Scroll View");
        Child(Child(scrollView, "Viewport"), "Content");
        Child(scrollView, "Scrollbar Vertical").AddComponent<Scrollbar>();
        GameObject save = Child(root, "Save");
        save.AddComponent<Button>();
        save.AddComponent<SaveComponentsData>();
        GameObject search = Child(root, "Search");
        search.AddComponent<InputField>();
        search.AddComponent<Search>();
    }

    static GameObject BuildPrefab(string kind)
    {
        GameObject prefab = new GameObject(kind);
        foreach (string field in new[] { "tag", "markRecv", "command" })
        {
            Child(prefab, field).AddComponent<InputField>();
        }
        // Worked case: SerialPortCpmponent ends with tag, markRecv, command, delay, togHex,
        // serial, baud, btnSend, btnDelete; MultipleInstructionCpmponent only with tag, markRecv,
        // command, btnSend, btnDelete.
        if (kind != "MultipleInstructionCpmponent")
        {
            Child(prefab, "delay").AddComponent<InputField>();
        }
        if (kind == "SerialPortCpmponent" || kind == "SocketCpmponent")
        {
            Child(prefab, "togHex").AddComponent<Toggle>();
        }
        string[] addressFields = kind == "SerialPortCpmponent" ? new[] { "serial", "baud" } : kind == "SocketCpmponent" ? new[] { "ip", "port" } : new string[0];
        foreach (string field in addressFields)
        {
            Child(prefab, field).AddComponent<InputField>();
        }
        Child(prefab, "btnSend").AddComponent<Button>();
        Child(prefab, "btnDelete").AddComponent<Button>();
        return prefab;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
