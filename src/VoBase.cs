/// <summary>
/// Base for the JSON value objects: subclasses override the two node methods, and the string
/// overload parses text and hands the tree to the override.
/// </summary>
public class VoBase
{
    public VoBase() { }
    public virtual MyJson.IJsonNode Serialized() { return null; }
    public virtual void Unserialized(MyJson.IJsonNode json) { }

    public void Unserialized(string json)
    {
        // An empty string leaves the object unchanged.
        if (json != string.Empty)
            Unserialized(MyJson.MyJson.Parse(json));
    }
    protected MyJson.JsonNode_ValueNumber jsonNull()
    {
        // A number node marked null, so readers skip the key through IsNull.
        MyJson.JsonNode_ValueNumber tmp = new MyJson.JsonNode_ValueNumber();
        tmp.SetNull();
        return tmp;
    }
}
