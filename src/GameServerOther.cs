/*
 * Holds two string-keyed tables of CongfigItem entries and maps them to and from nested MyJson
 * objects under the keys "dict" and "dict_smallGame". Each table is written by calling Serialized
 * on every entry. It is read back by building a fresh CongfigItem for each non-null child and
 * calling its Unserialized. A CongfigItem carries one number and two strings, read and written by
 * the same present-and-not-null rule.
 */
using System.Collections.Generic;

public class GameServerOther:VoBase
{
    public Dictionary<string, CongfigItem> dict;
    public Dictionary<string, CongfigItem> dict_smallGame;
    public GameServerOther()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        // A null table is written as a null marker rather than left out, so the key is always
        // present in the output and Unserialized skips it on the way back.
        if (this.dict == null)
        {
            jsonNode_Object.Add("dict", jsonNull());
        }
        else
        {
            MyJson.JsonNode_Object dictNode = new MyJson.JsonNode_Object();
            foreach (KeyValuePair<string, CongfigItem> current in dict)
            {
                // A null entry becomes a null marker under its key. On reading that key is
                // skipped, so a table {"a": null} comes back empty rather than holding a null
                // value.
                dictNode.Add(current.Key, (current.Value != null) ? current.Value.Serialized() : jsonNull());
            }
            jsonNode_Object.Add("dict", dictNode);
        }
        if (this.dict_smallGame == null)
        {
            jsonNode_Object.Add("dict_smallGame", jsonNull());
        }
        else
        {
            MyJson.JsonNode_Object smallGameNode = new MyJson.JsonNode_Object();
            foreach (KeyValuePair<string, CongfigItem> current in dict_smallGame)
            {
                smallGameNode.Add(current.Key, (current.Value != null) ? current.Value.Serialized() : jsonNull());
            }
            jsonNode_Object.Add("dict_smallGame", smallGameNode);
        }
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        // When "dict" is missing or null, the field keeps whatever it held before. Only a present
        // object replaces it with a newly built dictionary.
        if (jsonNode_Object.ContainsKey("dict") && !jsonNode_Object["dict"].IsNull())
        {
            MyJson.JsonNode_Object dictNode = jsonNode_Object["dict"] as MyJson.JsonNode_Object;
            this.dict = new Dictionary<string, CongfigItem>();
            foreach (KeyValuePair<string, MyJson.IJsonNode> current in dictNode)
            {
                if (!current.Value.IsNull())
                {
                    CongfigItem value = new CongfigItem();
                    value.Unserialized(current.Value as MyJson.JsonNode_Object);
                    // Indexer assignment rather than Add, so a key seen twice keeps the later
                    // value instead of throwing.
                    dict[current.Key] = value;
                }
            }
        }
        // Read exactly like "dict", independently of it, so one table can be replaced while the
        // other keeps its old contents.
        if (jsonNode_Object.ContainsKey("dict_smallGame") && !jsonNode_Object["dict_smallGame"].IsNull())
        {
            MyJson.JsonNode_Object smallGameNode = jsonNode_Object["dict_smallGame"] as MyJson.JsonNode_Object;
            this.dict_smallGame = new Dictionary<string, CongfigItem>();
            foreach (KeyValuePair<string, MyJson.IJsonNode> current in smallGameNode)
            {
                if (!current.Value.IsNull())
                {
                    CongfigItem value = new CongfigItem();
                    value.Unserialized(current.Value as MyJson.JsonNode_Object);
                    dict_smallGame[current.Key] = value;
                }
            }
        }
    }
}

public class CongfigItem: VoBase
{
    public int pnum;
    public string dll;
    public string pic;
    public CongfigItem() { }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        jsonNode_Object.Add("pnum", new MyJson.JsonNode_ValueNumber(this.pnum));
        jsonNode_Object.Add("dll", new MyJson.JsonNode_ValueString(this.dll));
        jsonNode_Object.Add("pic", new MyJson.JsonNode_ValueString(this.pic));
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        // pnum goes through MyJson's number conversion and dll and pic through its string
        // conversion. Keys that are absent or null leave the current values untouched.
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("pnum") && !jsonNode_Object["pnum"].IsNull())
        {
            pnum = (int)((jsonNode_Object["pnum"] as MyJson.JsonNode_ValueNumber));
        }
        if (jsonNode_Object.ContainsKey("dll") && !jsonNode_Object["dll"].IsNull())
        {
            dll = (string)((jsonNode_Object["dll"] as MyJson.JsonNode_ValueString));
        }
        if (jsonNode_Object.ContainsKey("pic") && !jsonNode_Object["pic"].IsNull())
        {
            pic = (string)((jsonNode_Object["pic"] as MyJson.JsonNode_ValueString));
        }
    }
}
