/*
 * A singleton whose two methods have empty bodies, so calling them has no effect.
 */
using UnityEngine;



public class ParseJsonDataMgr : UnitySingleton<ParseJsonDataMgr>
{
    void Start()
    {

    }
    

    /// <summary>
    /// json数据解析和创建生成UI组件
    /// </summary>
    public void JsonDataAndCreateComponent()
    {

    }

}
