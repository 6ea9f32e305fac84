/*
 * Builds and tracks the list of component rows. Awake loads every prefab under
 * Resources/Prefabs/Components by name and wires each create button to add a row whose prefab,
 * script type and name all come from the button's GameObject name. It then restores saved rows
 * from the JSON files in StreamingAssets/JsonData. Rows are named "Type_index" and kept in
 * componentsEntity, which MultipleInstructionCpmponent reads through GetAllComponent and which
 * resetname rebuilds after a deletion.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class UIMgr : UnitySingleton<UIMgr>
{
    private Dictionary<string, GameObject> componentsPrefab;
    private Button[] btnsCreateComponent;
    private Transform componentParent;
    private Scrollbar scrollbar;
    private Dictionary<string, GameObject> componentsEntity;
    private void Awake()
    {
        GameObject ModifyDataPanel = transform.Find("ModifyDataPanel").gameObject;
        ModifyDataPanel.SetActive(false);
        transform.Find("ModifyData").GetComponent<Button>().onClick.AddListener(() =>
        {
            ModifyDataPanel.SetActive(true);
            ModifyDataPanel.transform.localPosition = new Vector3(-240, 100, 0);
        });

        GameObject[] prefabs = Resources.LoadAll<GameObject>("Prefabs/Components");
        componentsPrefab = new Dictionary<string, GameObject>();
        for (int i = 0; i < prefabs.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so two prefabs with the same name in that
            // folder stop Awake here.
            componentsPrefab.Add(prefabs[i].name, prefabs[i]);
        }

        componentsEntity = new Dictionary<string, GameObject>();
        componentParent = transform.Find("Scroll View/Viewport/Content");
        scrollbar = transform.Find("Scroll View/Scrollbar Vertical").GetComponent<Scrollbar>();
        btnsCreateComponent = transform.Find("CreateComponent").GetComponentsInChildren<Button>();
        for (int i = 0; i < btnsCreateComponent.Length; i++)
        {
            int index = i;
            btnsCreateComponent[index].onClick.AddListener(() =>
            {
                // The button's name must match both a prefab name and a type in this assembly;
                // GetType looks up the full type name, so a script inside a namespace would not be
                // found by its bare name.
                GameObject newComponent = Instantiate(componentsPrefab[btnsCreateComponent[index].name], componentParent);
                // The suffix is the row's sibling index, e.g. the third row under Content becomes
                // "_2".
                newComponent.name = btnsCreateComponent[index].name + string.Format("_{0}", newComponent.transform.GetSiblingIndex());
                System.Type type = System.Reflection.Assembly.GetExecutingAssembly().GetType(btnsCreateComponent[index].name);
                newComponent.AddComponent(type);
                AddComToDict(newComponent.name, newComponent);
                // Resets the scrollbar to 0 on a 0.1 s delay, after the new row has been added.
                Invoke("DelayFunction", 0.1f);
            });
        }

        DirectoryInfo directory = new DirectoryInfo(Path.Combine(Application.streamingAssetsPath, "JsonData"));
        FileInfo[] infos = directory.GetFiles("*.json");
        // Sorting ordinally by file name fixes the order in which rows are rebuilt, and so their
        // indices.
        System.Array.Sort(infos, (a, b) => string.CompareOrdinal(a.Name, b.Name));
        int componentCount=0;
        for (int i = 0; i < infos.Length; i++)
        {
            // The extension check is case-sensitive, so a file ending in ".JSON" is skipped.
            if (infos[i].Extension != ".json") continue;
            // Expects names like "01-SocketCpmponent_0.json", which gives "SocketCpmponent"; a
            // name with no '-' throws here.
            string jsonName = infos[i].Name.Split('-')[1].Split('_')[0];
            GameObject newComponent = Instantiate(componentsPrefab[jsonName], componentParent);
            System.Type type = System.Reflection.Assembly.GetExecutingAssembly().GetType(jsonName);
            // On an active object, AddComponent runs the script's Awake at once, which writes
            // default field values; the switch below then overwrites them with the saved ones.
            newComponent.AddComponent(type);
            newComponent.name = jsonName + "_"+ componentCount;
            ++componentCount;
            switch (jsonName)
            {
                case "SerialPortCpmponent":
                    SerialPortCpmponentJsonData serialPortData = JsonDataParseOrOverwrite.GetJsonData<SerialPortCpmponentJsonData>(infos[i].FullName);
                    newComponent.transform.Find("tag").GetComponent<InputField>().text = serialPortData.tag;
                    newComponent.transform.Find("serial").GetComponent<InputField>().text = serialPortData.serial;
                    newComponent.transform.Find("baud").GetComponent<InputField>().text = serialPortData.baud;
                    newComponent.transform.Find("delay").GetComponent<InputField>().text = serialPortData.delay;
                    newComponent.transform.Find("togHex").GetComponent<Toggle>().isOn = serialPortData.togHex;
                    newComponent.transform.Find("command").GetComponent<InputField>().text = serialPortData.command;
                    newComponent.transform.Find("markRecv").GetComponent<InputField>().text = serialPortData.markRecv;
                    break;
                case "SocketCpmponent":
                    SocketCpmponentJsonData socketData = JsonDataParseOrOverwrite.GetJsonData<SocketCpmponentJsonData>(infos[i].FullName);
                    newComponent.transform.Find("tag").GetComponent<InputField>().text = socketData.tag;
                    newComponent.transform.Find("ip").GetComponent<InputField>().text = socketData.ip;
                    newComponent.transform.Find("port").GetComponent<InputField>().text = socketData.port;
                    newComponent.transform.Find("delay").GetComponent<InputField>().text = socketData.delay;
                    newComponent.transform.Find("togHex").GetComponent<Toggle>().isOn = socketData.togHex;
                    newComponent.transform.Find("command").GetComponent<InputField>().text = socketData.command;
                    newComponent.transform.Find("markRecv").GetComponent<InputField>().text = socketData.markRecv;
                    break;
                // A WOLComponent row restores only tag, delay, command and markRecv.
                case "WOLComponent":
                    WOLComponentJsonData wolData = JsonDataParseOrOverwrite.GetJsonData<WOLComponentJsonData>(infos[i].FullName);
                    newComponent.transform.Find("tag").GetComponent<InputField>().text = wolData.tag;
                    newComponent.transform.Find("delay").GetComponent<InputField>().text = wolData.delay;
                    newComponent.transform.Find("command").GetComponent<InputField>().text = wolData.command;
                    newComponent.transform.Find("markRecv").GetComponent<InputField>().text = wolData.markRecv;
                    break;
                case "MultipleInstructionCpmponent":
                    MultipleInstructionCpmponentData multipleData = JsonDataParseOrOverwrite.GetJsonData<MultipleInstructionCpmponentData>(infos[i].FullName);
                    newComponent.transform.Find("tag").GetComponent<InputField>().text = multipleData.tag;
                    newComponent.transform.Find("command").GetComponent<InputField>().text = multipleData.command;
                    newComponent.transform.Find("markRecv").GetComponent<InputField>().text = multipleData.markRecv;
                    break;
                // Any other type keeps the defaults its Awake set.
                default:
                    break;
            }
            AddComToDict(newComponent.name, newComponent);
        }
    }

    /// <summary>
    /// Keeps the first object stored under a key; a later one with the same name is ignored.
    /// </summary>
    public  void AddComToDict(string key, GameObject value)
    {
        if (!componentsEntity.ContainsKey(key))
        {
            componentsEntity.Add(key, value);
        }
    }
    /// <summary>
    /// Returns a fresh list of the stored rows, so callers can change it without touching the
    /// dictionary.
    /// </summary>
    public List<GameObject> GetAllComponent()
    {
        List<GameObject> allComponents = new List<GameObject>();
        foreach (var item in componentsEntity)
        {
            allComponents.Add(item.Value);
        }
        return allComponents;
    }
    public void ResetComponentName()
    {
        // The 0.1 s delay lets a Destroy issued in the same frame complete, so the deleted row is
        // no longer a child when names are rebuilt.
        Invoke("resetname", 0.1f);
    }

    /// <summary>
    /// Renumbers rows 0..n-1 in sibling order and rebuilds the dictionary, e.g. deleting "A_1" of
    /// three rows renames "B_2" to "B_1". Tags are left untouched, so multi-instruction entries,
    /// which match by tag, still find their rows.
    /// </summary>
    private void resetname()
    {
        componentsEntity.Clear();
        for (int i= 0; i < componentParent.childCount; i++)
        {
            Transform comp = componentParent.GetChild(i);
            // Only the text before the first '_' is kept, so type names must contain no
            // underscore.
            string compName=comp.name.Split('_')[0];
            comp.name = compName + "_" + i;
            AddComToDict(comp.name, comp.gameObject);
        }
    }

    private void DelayFunction()
    {
        // Called through Invoke by the create buttons.
        scrollbar.value = 0;
    }
}
