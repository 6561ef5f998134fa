/// <summary>
/// Holds a set of connection endpoints and three integer heartbeat settings, and converts them to
/// and from a MyJson object tree. Serialized builds an object with all nine keys, writing a JSON
/// null for a null array and handing each TcpLinks entry to tcpLinks.Serialized. Unserialized reads
/// the same keys back and skips any key that is absent or null, so those fields keep their current
/// values. It builds a fresh tcpLinks for each non-null array entry.
/// </summary>
public class Links_List : VoBase
{
	public string [] HttpUrl;
	public tcpLinks [] TcpLinks;
		
	public string PayUrl;
	public string CdnUrl;
	public string WebUrl;
	public int heartupdate;
	public int hearttimeovershort;
	public int hearttimeoverlong;

	/// <summary>
	/// Every key is written even when its value is a default. A null array becomes a JSON null
	/// rather than being left out, so Unserialized later leaves that field untouched.
	/// </summary>
	public override MyJson.IJsonNode Serialized(){
		MyJson.JsonNode_Object jsonNode_Object = new MyJson.JsonNode_Object ();
		if (HttpUrl != null) {
			MyJson.JsonNode_Array jsonNode_Array = new MyJson.JsonNode_Array ();
			foreach ( var p in HttpUrl) {
				jsonNode_Array.Add (new MyJson.JsonNode_ValueString (p));
			}
			jsonNode_Object.Add ("HttpUrl",jsonNode_Array);
		} 
		else {
			jsonNode_Object.Add ("HttpUrl", jsonNull());
		}
		if (TcpLinks != null) {
			MyJson.JsonNode_Array jsonNode_Array = new MyJson.JsonNode_Array ();
			foreach (var p in TcpLinks) {
				MyJson.IJsonNode node;
				
				// A null element is kept as a JSON null so the array length and element positions
				// survive the round trip.
				if(p != null){
					node = p.Serialized ();
				}else{
					node = jsonNull ();
				}
				jsonNode_Array.Add(node);
			}
			jsonNode_Object.Add ("TcpLinks",jsonNode_Array);
		} 
		else {
			jsonNode_Object.Add ("TcpLinks",jsonNull());
		}
		jsonNode_Object.Add ("PayUrl",new MyJson.JsonNode_ValueString(PayUrl));
		jsonNode_Object.Add ("CdnUrl",new MyJson.JsonNode_ValueString(CdnUrl));
		jsonNode_Object.Add ("WebUrl",new MyJson.JsonNode_ValueString(WebUrl));
		jsonNode_Object.Add ("heartupdate",new MyJson.JsonNode_ValueNumber(heartupdate));
		jsonNode_Object.Add ("hearttimeovershort",new MyJson.JsonNode_ValueNumber(hearttimeovershort));
		jsonNode_Object.Add ("hearttimeoverlong",new MyJson.JsonNode_ValueNumber(hearttimeoverlong));
		return jsonNode_Object;
	}

	public override void Unserialized (MyJson.IJsonNode json)
	{
		
		MyJson.JsonNode_Object jsonNode_Object = json as MyJson.JsonNode_Object;
		if(jsonNode_Object.ContainsKey("HttpUrl") && !jsonNode_Object ["HttpUrl"].IsNull ()){
			MyJson.JsonNode_Array jsonNode_Array = jsonNode_Object ["HttpUrl"] as MyJson.JsonNode_Array;
			// The array is replaced with a new one of the JSON length, dropping any earlier
			// contents. Each element is assigned through the conversion from JsonNode_ValueString
			// to string.
			HttpUrl = new string[jsonNode_Array.Count];
			for (int i = 0; i < HttpUrl.Length; i++) {
				HttpUrl [i] = jsonNode_Array [i] as MyJson.JsonNode_ValueString;
			}
		}
		if(jsonNode_Object.ContainsKey("TcpLinks") && !jsonNode_Object ["TcpLinks"].IsNull ()){
			MyJson.JsonNode_Array jsonNode_Array = jsonNode_Object ["TcpLinks"] as MyJson.JsonNode_Array;
			TcpLinks = new tcpLinks[jsonNode_Array.Count];
			for (int i = 0; i < TcpLinks.Length; i++) {
				// Null entries leave the slot at its default null, so [{"url":"a","port":1},null]
				// yields a two-element array whose second item is null.
				if(!jsonNode_Array[i].IsNull()){
					tcpLinks vo = new tcpLinks ();
					vo.Unserialized (jsonNode_Array [i] as MyJson.JsonNode_Object);
					TcpLinks[i] = vo; 
				}
			}
		}
		if(jsonNode_Object.ContainsKey("PayUrl") && !jsonNode_Object ["PayUrl"].IsNull ()){
			PayUrl = jsonNode_Object ["PayUrl"] as MyJson.JsonNode_ValueString;
		}
		if(jsonNode_Object.ContainsKey("CdnUrl") && !jsonNode_Object ["CdnUrl"].IsNull ()){
			CdnUrl = jsonNode_Object ["CdnUrl"] as MyJson.JsonNode_ValueString;
		}
		if(jsonNode_Object.ContainsKey("WebUrl") && !jsonNode_Object ["WebUrl"].IsNull ()){
			WebUrl = jsonNode_Object ["WebUrl"] as MyJson.JsonNode_ValueString;
		}
		// Each integer field is set only when its key is present and non-null; otherwise a value
		// set earlier stays.
		if(jsonNode_Object.ContainsKey("heartupdate") && !jsonNode_Object ["heartupdate"].IsNull ()){
			heartupdate = (int)(jsonNode_Object ["heartupdate"] as MyJson.JsonNode_ValueNumber);
		}
		if(jsonNode_Object.ContainsKey("hearttimeovershort") && !jsonNode_Object ["hearttimeovershort"].IsNull ()){
			hearttimeovershort = (int)(jsonNode_Object ["hearttimeovershort"] as MyJson.JsonNode_ValueNumber);
		}
		if(jsonNode_Object.ContainsKey("hearttimeoverlong") && !jsonNode_Object ["hearttimeoverlong"].IsNull ()){
			hearttimeoverlong = (int)(jsonNode_Object ["hearttimeoverlong"] as MyJson.JsonNode_ValueNumber);
		}
		
	}
}
