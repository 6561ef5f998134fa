/*
 * Holds one account's fields and converts them to and from a MyJson object node. Serialized writes
 * all five fields under keys that match the field names. Unserialized copies back only the keys
 * that are present and not null, and leaves every other field as it was.
 */
using System;




using MyJson;


public class Account : VoBase
{

    #region Variable
    //variable
    public int uid;
    public String uname;
    public String pwd;
    public int lqd;
    public String nick;
    #endregion

    #region Constructors 
    /// <summary>
    /// Default Constructors
    /// </summary>
    public Account()
    {

    }
    #endregion

    #region Serialization And Deserialization
    /// <summary>
    /// Serialization	
    /// </summary>  
    public override IJsonNode Serialized()
	{
		// Builds a new object node on each call. The int fields go into number nodes and the
		// string fields into string nodes.
		JsonNode_Object _json = new JsonNode_Object();
        _json["uid"] = new JsonNode_ValueNumber(this.uid);
        _json["uname"] = new JsonNode_ValueString(this.uname);
        _json["pwd"] = new JsonNode_ValueString(this.pwd);
        _json["lqd"] = new JsonNode_ValueNumber(this.lqd);
        _json["nick"] = new JsonNode_ValueString(this.nick);
        return _json;

	}
	/// <summary>
	/// Deserialization	
	/// </summary>
	/// <param name="json">_json格式示例data结构,{}</param>
	/// <returns></returns>
	public override void Unserialized(IJsonNode json)
	{
		// Expects an object node. The `as` cast gives null for any other node type.
		JsonNode_Object _json = json as JsonNode_Object;
        // Each field is set only when its key exists and holds a non-null value. A missing key, or
        // a JSON null, leaves the field unchanged, so on a fresh Account uid stays 0 and nick
        // stays null.
        if (_json.ContainsKey("uid") && _json["uid"].IsNull() == false)
        {
            this.uid = (int)(_json["uid"] as JsonNode_ValueNumber);
        }

        if (_json.ContainsKey("uname") && _json["uname"].IsNull() == false)
        {
            this.uname = (String)(_json["uname"] as JsonNode_ValueString);
        }

        if (_json.ContainsKey("pwd") && _json["pwd"].IsNull() == false)
        {
            this.pwd = (String)(_json["pwd"] as JsonNode_ValueString);
        }

        if (_json.ContainsKey("lqd") && _json["lqd"].IsNull() == false)
        {
            this.lqd = (int)(_json["lqd"] as JsonNode_ValueNumber);
        }

        if (_json.ContainsKey("nick") && _json["nick"].IsNull() == false)
        {
            this.nick = (String)(_json["nick"] as JsonNode_ValueString);
        }

	}
    #endregion
}
