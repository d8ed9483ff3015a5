using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Turns the back-end's JSON answers into Hashtables: objects by key, arrays keyed "[0]", "[1]"…,
/// booleans as bool, numbers and strings as they come.
/// </summary>
public class JsonParser : SingletonBase<JsonParser>
{
    public Hashtable StringToHashTable(string json)
    {
        return ToValue(JsonMapper.ToObject(json)) as Hashtable;
    }

    object ToValue(JsonData data)
    {
        if (data == null)
            return null;
        if (data.IsObject)
        {
            Hashtable table = new Hashtable();
            foreach (string key in data.Keys)
                table[key] = ToValue(data[key]);
            return table;
        }
        if (data.IsArray)
        {
            Hashtable table = new Hashtable();
            for (int i = 0; i < data.Count; i++)
                table["[" + i + "]"] = ToValue(data[i]);
            return table;
        }
        if (data.IsBoolean)
            return (bool)data;
        if (data.IsInt)
            return (int)data;
        if (data.IsLong)
            return (long)data;
        if (data.IsDouble)
            return (double)data;
        return (string)data;
    }
}
