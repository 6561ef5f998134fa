/// <summary>
/// Holds four integers and converts them to and from a MyJson object whose keys match the field
/// names. Instances are read from the bonus array of a nickname-change reply.
/// </summary>
public class Bonus:VoBase
{
    public int etype;
    public int id;
    public int val;
    public int ele;
    /// <summary>
    /// All four fields start at 0. A key that is missing or null in the input therefore leaves that
    /// field at 0 after Unserialized on a fresh instance.
    /// </summary>
    public Bonus()
    {
        etype = 0;
        id = 0;
        val = 0;
        ele = 0;
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        jsonNode_Object.Add("etype", new MyJson.JsonNode_ValueNumber(etype));
        jsonNode_Object.Add("id", new MyJson.JsonNode_ValueNumber(id));
        jsonNode_Object.Add("val", new MyJson.JsonNode_ValueNumber(val));
        jsonNode_Object.Add("ele", new MyJson.JsonNode_ValueNumber(ele));
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        // A field is read only when its key is present and not null, so absent keys never
        // overwrite a value. The int cast relies on an explicit conversion that MyJson defines on
        // its number node.
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("etype") && !jsonNode_Object["etype"].IsNull())
        {
            etype = (int)((jsonNode_Object["etype"] as MyJson.JsonNode_ValueNumber));
        }
        if (jsonNode_Object.ContainsKey("id") && !jsonNode_Object["id"].IsNull())
        {
            id = (int)((jsonNode_Object["id"] as MyJson.JsonNode_ValueNumber));
        }
        if (jsonNode_Object.ContainsKey("val") && !jsonNode_Object["val"].IsNull())
        {
            val = (int)((jsonNode_Object["val"] as MyJson.JsonNode_ValueNumber));
        }
        if (jsonNode_Object.ContainsKey("ele") && !jsonNode_Object["ele"].IsNull())
        {
            ele = (int)((jsonNode_Object["ele"] as MyJson.JsonNode_ValueNumber));
        }
    }
}
