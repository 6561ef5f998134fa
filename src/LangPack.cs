/*
 * Holds a language code and a key-to-text table that maps to a MyJson object, and looks text up by
 * key with the key itself as the fallback. MatchTabInfo keeps an ordered list of MatchTab records
 * serialized as a JSON array under "dict". A MatchTab holds an id, two strings and an icon number.
 * Every reader here sets a field only when its key is present and not null, leaving other fields
 * as they were.
 */
using System.Collections.Generic;

public class LangPack:VoBase
{
    public string lang;
    public Dictionary<string, string> dict;
    public LangPack()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        jsonNode_Object.Add("lang", new MyJson.JsonNode_ValueString(this.lang));
        // A null table is written as a null marker, so "dict" is always present and Unserialized
        // will leave the field unchanged for it.
        if (dict == null)
        {
            jsonNode_Object.Add("dict", jsonNull());
        }
        else
        {
            // Entries are written as string nodes under their own keys, so the table round-trips
            // as one flat JSON object.
            MyJson.JsonNode_Object dictNode = new MyJson.JsonNode_Object();
            foreach (KeyValuePair<string, string> current in dict)
            {
                dictNode.Add(current.Key, new MyJson.JsonNode_ValueString(current.Value));
            }
            jsonNode_Object.Add("dict", dictNode);
        }
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("lang") && !jsonNode_Object["lang"].IsNull())
        {
            lang = (string)((jsonNode_Object["lang"] as MyJson.JsonNode_ValueString));
        }
        if (jsonNode_Object.ContainsKey("dict") && !jsonNode_Object["dict"].IsNull())
        {
            MyJson.JsonNode_Object dictNode = jsonNode_Object["dict"] as MyJson.JsonNode_Object;
            this.dict = new Dictionary<string, string>();
            foreach (KeyValuePair<string, MyJson.IJsonNode> current in dictNode)
            {
                // Each child is cast to a string node with no per-entry IsNull check, so every key
                // present in the JSON gets an entry. A repeated key keeps the later value.
                dict[current.Key] = (string)((current.Value as MyJson.JsonNode_ValueString));
            }
        }
    }
    /// <summary>
    /// Returns the stored text when dict holds the key and otherwise the key itself, so an empty or
    /// unloaded pack still yields a readable string. For example, GetString("g_5") returns "g_5"
    /// until a "g_5" entry is loaded.
    /// </summary>
    public string GetString(string key)
    {
        string result = key;
        if (dict != null && dict.ContainsKey(key))
        {
            result = dict[key];
        }
        return result;
    }
}

public class MatchTabInfo : VoBase
{
    public List<MatchTab> dict;
    public MatchTabInfo()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        // A null list is written as a null marker, so "dict" is always present in the output.
        if (this.dict == null)
        {
            jsonNode_Object.Add("dict", jsonNull());
        }
        else
        {
            MyJson.JsonNode_Array jsonNode_Array = new MyJson.JsonNode_Array();
            foreach (MatchTab current in dict)
            {
                // A null element is written as a null marker, so positions in the JSON array match
                // positions in the list.
                jsonNode_Array.Add((current != null) ? current.Serialized() : jsonNull());
            }
            jsonNode_Object.Add("dict", jsonNode_Array);
        }
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("dict") && !jsonNode_Object["dict"].IsNull())
        {
            MyJson.JsonNode_Array jsonNode_Array = jsonNode_Object["dict"] as MyJson.JsonNode_Array;
            this.dict = new List<MatchTab>();
            for (int i = 0; i < jsonNode_Array.Count; i++)
            {
                // Null elements are dropped rather than kept. The array [tab, null, tab] reads
                // back as a two-item list, and indexes after the gap shift down by one.
                if (!jsonNode_Array[i].IsNull())
                {
                    MatchTab vo = new MatchTab();
                    vo.Unserialized(jsonNode_Array[i]);
                    dict.Add(vo);
                }
            }
        }
    }
}

public class MatchTab : VoBase
{
    public int id;
    public string info;
    public string tips;
    public int icon;
    public MatchTab()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        jsonNode_Object.Add("id", new MyJson.JsonNode_ValueNumber(this.id));
        jsonNode_Object.Add("info", new MyJson.JsonNode_ValueString(this.info));
        jsonNode_Object.Add("tips", new MyJson.JsonNode_ValueString(this.tips));
        jsonNode_Object.Add("icon", new MyJson.JsonNode_ValueNumber(this.icon));
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        // Fields whose key is absent or null keep their previous values, so reading into a reused
        // instance can mix old and new data.
        if (jsonNode_Object.ContainsKey("id") && !jsonNode_Object["id"].IsNull())
        {
         id = (int)((jsonNode_Object["id"] as MyJson.JsonNode_ValueNumber));
        }
        if (jsonNode_Object.ContainsKey("info") && !jsonNode_Object["info"].IsNull())
        {
            info = (string)((jsonNode_Object["info"] as MyJson.JsonNode_ValueString));
        }
        if (jsonNode_Object.ContainsKey("tips") && !jsonNode_Object["tips"].IsNull())
        {
            tips = (string)((jsonNode_Object["tips"] as MyJson.JsonNode_ValueString));
        }
        if (jsonNode_Object.ContainsKey("icon") && !jsonNode_Object["icon"].IsNull())
        { 
         icon = (int)((jsonNode_Object["icon"] as MyJson.JsonNode_ValueNumber));
        }
    }
}
