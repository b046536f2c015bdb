/*
 * Base class for the JSON readers. The constructor parses a Resources text asset into jsonData,
 * and the two helpers each read one field, returning null instead of throwing.
 */
using System;
using LitJson;
using UnityEngine;

public class ReadJson_Script : MonoBehaviour {

    protected JsonData jsonData;

    public ReadJson_Script(String fileName)
    {
        TextAsset load_data = (TextAsset)Resources.Load(fileName);
        jsonData = JsonMapper.ToObject(load_data.text);
    }

    public object getData(JsonData data, String fieldName)
    {
        String result = null;
        try
        {
             // Any exception from the lookup or from ToString yields null, and callers test for
             // null to apply their own defaults.
             result = data[fieldName].ToString();
        }
        catch { result = null; }
        return result;
    }

   public JsonData getJsonData(JsonData data,String fieldName)
    {
        JsonData result = null;
        try
        {
            result = data[fieldName];
        }
        catch { result = null; }
        return result;
    }
}
