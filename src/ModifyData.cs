/*
 * Does a batch find-and-replace over every component's connection settings. Each of the four
 * groups (COM, Buad, Ip, Port) holds input fields: index 0 is the value to look for and index 1 is
 * the replacement. On the Modify click, each component from UIMgr whose matching child field
 * equals the search text gets the replacement. Afterwards all the group fields are cleared and the
 * panel hides itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ModifyData : UnitySingleton<ModifyData>
{
    private InputField[] COM;
    private InputField[] Buad;
    private InputField[] Ip;
    private InputField[] Port;

    private Button Modify;

    private List<InputField[]> inputFields;

    void Awake()
    {
        // GetComponentsInChildren returns fields in hierarchy order, so the first child field must
        // hold the search value and the second the replacement; a group with fewer than two fields
        // throws when the button is clicked.
        COM = transform.Find("COM").GetComponentsInChildren<InputField>();
        Buad = transform.Find("Buad").GetComponentsInChildren<InputField>();
        Ip = transform.Find("Ip").GetComponentsInChildren<InputField>();
        Port = transform.Find("Port").GetComponentsInChildren<InputField>();


        inputFields = new List<InputField[]>();
        inputFields.Add(COM);
        inputFields.Add(Buad);
        inputFields.Add(Ip);
        inputFields.Add(Port);

        Modify = transform.Find("Modify").GetComponent<Button>();
        Modify.onClick.AddListener(() =>
        {
            List<GameObject> gameObjects = UnitySingleton<UIMgr>.Instance.GetAllComponent();
            for (int i = 0; i < gameObjects.Count; i++)
            {
                //串口
                Transform serial = gameObjects[i].transform.Find("serial");
                //波特率
                Transform baud = gameObjects[i].transform.Find("baud");
                //IP
                Transform ip = gameObjects[i].transform.Find("ip");
                //TCP/UDP端口号
                Transform port = gameObjects[i].transform.Find("port");

                InputField change = null;
                // A component without a given child simply skips that group. Matching is exact and
                // case-sensitive: with COM[0] "COM3" and COM[1] "COM5", only serial fields reading
                // exactly "COM3" change.
                if (serial != null)
                {
                    change = serial.GetComponent<InputField>();
                    // An empty search field matches every empty serial field, which then takes the
                    // replacement text.
                    if (change.text == COM[0].text)
                    {
                        change.text = COM[1].text;
                    }
                }
                if (baud != null)
                {
                    change = baud.GetComponent<InputField>();
                    if (change.text == Buad[0].text)
                    {
                        change.text = Buad[1].text;
                    }
                }
                if (ip != null)
                {
                    change = ip.GetComponent<InputField>();

                    if (change.text == Ip[0].text)
                    {
                        change.text = Ip[1].text;
                    }

                }

                if (port != null)
                {
                    change = port.GetComponent<InputField>();
                    if (change.text == Port[0].text)
                    {
                        change.text = Port[1].text;
                    }
                }
            }

            // Clearing happens only after all components are updated, because the search and
            // replacement values are read from these same fields.
            for (int i = 0; i < inputFields.Count; i++)
            {
                for (int j = 0; j < inputFields[i].Length; j++)
                {
                    inputFields[i][j].text = "";
                }
            }
            // Hiding the panel ends each use; the fields start blank the next time it is shown.
            gameObject.SetActive(false);

            Debug.Log(DateTime.Now.ToString("T") + "--> " + CustomTextAttribute.ChangeColor("数据已修改", ColorType.orange));
        });
    }


}
