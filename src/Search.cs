/*
 * Filters components live: on each text change, every component from UIMgr stays visible only if
 * its tag field contains the typed text, compared case-sensitively. An empty box shows them all
 * again. Each component must have a tag child with an InputField.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搜索框
/// </summary>
public class Search : MonoBehaviour
{
    private InputField inputField;

    void Start()
    {
        inputField = GetComponent<InputField>();
        inputField.onValueChanged.AddListener((string str) =>
        {
            var controls = UnitySingleton<UIMgr>.Instance.GetAllComponent();
            for (int i = 0; i < controls.Count; i++)
            {
                bool active = controls[i].transform.Find("tag").GetComponent<InputField>().text.Contains(str) ;
                controls[i].SetActive(active);
                if (str == "")
                {
                    controls[i].SetActive(true);
                }
            }
        });
    }
}
