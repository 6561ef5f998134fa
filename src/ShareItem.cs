/// <summary>
/// A value object with one integer type field. Serialized writes it as an object with a "type"
/// number, and Unserialized reads it back only when the key exists and is not null, otherwise
/// keeping the current value.
/// </summary>
public class ShareItem : VoBase
{
    public int type;
    public ShareItem()
    {
    }
    public override MyJson.IJsonNode Serialized()
    {
        MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object();
        jsonNode_Object.Add("type", new MyJson.JsonNode_ValueNumber(type));
        return jsonNode_Object;
    }
    public override void Unserialized(MyJson.IJsonNode json)
    {
        MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
        if (jsonNode_Object.ContainsKey("type") && !jsonNode_Object["type"].IsNull())
        {
            type = (int)((jsonNode_Object["type"] as MyJson.JsonNode_ValueNumber));
        }
    }
}
