/*
 * Keeps ShareItem records keyed by integer and converts them to a MyJson array under "list".
 * Serialization writes only the values, in the dictionary's enumeration order. Reading rebuilds
 * the keys from each item's type field.
 */
using System.Collections.Generic;

public class ShareData: VoBase
{
    public Dictionary<int,ShareItem> list;
    public ShareData()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        if (list == null)
        {
            jsonNode_Object.Add("list", jsonNull());
        }
        else
        {
            MyJson.JsonNode_Array jsonNode_Array = new MyJson.JsonNode_Array();
            // Keys are not written, so a round trip keeps an entry under its old key only when
            // that key equals the item's type.
            foreach (ShareItem current in list.Values)
            {
                jsonNode_Array.Add((current != null) ? current.Serialized() : jsonNull());
            }
            jsonNode_Object.Add("list", jsonNode_Array);
        }
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("list") && !jsonNode_Object["list"].IsNull())
        {
            MyJson.JsonNode_Array jsonNode_Array = jsonNode_Object["list"] as MyJson.JsonNode_Array;
            list = new  Dictionary<int, ShareItem>();
            foreach (MyJson.IJsonNode current in jsonNode_Array)
            {
                if (!current.IsNull())
                {
                    ShareItem vo = new ShareItem();
                    vo.Unserialized(current as MyJson.JsonNode_Object);
                    // Dictionary.Add throws if two items in the array share a type. Null elements
                    // were skipped just above.
                    list.Add(vo.type, vo);
                }
            }
        }
    }
}
