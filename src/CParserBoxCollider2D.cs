/*
 * Fills a BoxCollider2D from a JSON object: cx/cy set its offset and sx/sy its size. Each pair is
 * set only when its first key is present, and the second key is read without a check.
 */
using UnityEngine;
using System;
using MyJson;


class CParserBoxCollider2D:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(BoxCollider2D);
		}
	}
	public void Fill(Component com,IJsonNode json){
		BoxCollider2D box = com as BoxCollider2D;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("cx")){
			box.offset = new Vector2((float)(jsonObj["cx"] as JsonNode_ValueNumber), (float)(jsonObj["cy"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("sx")){
			box.size = new Vector2((float)(jsonObj["sx"] as JsonNode_ValueNumber), (float)(jsonObj["sy"] as JsonNode_ValueNumber));
		}
	}

}
