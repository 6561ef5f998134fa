/// <summary>
/// Holds one TCP address and port and converts them to and from a MyJson object with the keys url
/// and port. Unserialized leaves a field unchanged when its key is absent or null, so a fresh
/// instance keeps null and 0.
/// </summary>
public class tcpLinks : VoBase
{
	/// <summary>
	/// 链接Tcp 地址
	/// </summary>
	public string url;
	
	/// <summary>
	/// 端口号
	/// </summary>
	public int port;

	public override MyJson.IJsonNode Serialized(){
		MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object ();
		jsonNode_Object.Add ("url",new MyJson.JsonNode_ValueString(url));
		jsonNode_Object.Add ("port",new MyJson.JsonNode_ValueNumber(port));
		return jsonNode_Object;
	}

	public override void Unserialized (MyJson.IJsonNode json)
	{
		MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
		if(jsonNode_Object.ContainsKey("url") && !jsonNode_Object ["url"].IsNull ()){
			url = jsonNode_Object ["url"] as MyJson.JsonNode_ValueString;
		}
		if(jsonNode_Object.ContainsKey("port") && !jsonNode_Object ["port"].IsNull ()){
			port = (int)(jsonNode_Object ["port"] as MyJson.JsonNode_ValueNumber);
		}
		
	}
}
