/*
 * Holds a string-to-string table and maps it to a MyJson object under the key "dict", writing a
 * null marker when the table is null. Reading builds a new table only when "dict" is present and
 * not null; otherwise the current table is kept.
 */
using System.Collections.Generic;

public class LoadingTips:VoBase
{
    public Dictionary<string, string> dict;
    public LoadingTips()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        if (dict == null)
        {
            jsonNode_Object.Add("dict", jsonNull());
        }
        else
        {
            MyJson.JsonNode_Object dictNode = new MyJson.JsonNode_Object();
            foreach (KeyValuePair<string, string> current in this.dict)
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
        if (jsonNode_Object.ContainsKey("dict") && !jsonNode_Object["dict"].IsNull())
        {
            MyJson.JsonNode_Object dictNode = jsonNode_Object["dict"] as MyJson.JsonNode_Object;
            dict = new Dictionary<string, string>();
            foreach (KeyValuePair<string, MyJson.IJsonNode> current in dictNode)
            {
                // Each entry is cast to a string node with no per-entry IsNull check. The indexer
                // lets a repeated key keep its later value instead of throwing.
                dict[current.Key] = (string)((current.Value as MyJson.JsonNode_ValueString));
            }
        }
    }
}
