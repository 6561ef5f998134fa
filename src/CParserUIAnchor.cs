/*
 * Fills a UIAnchor: the side number is cast to the enum, and ox/oy become pixelOffset. oy is read
 * whenever ox is present, and absent keys leave the anchor unchanged.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIAnchor:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIAnchor);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIAnchor anchor = com as UIAnchor;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// side is the UIAnchor.Side value as a number; ox/oy the pixel offset.
		if(jsonObj.ContainsKey("side")){
			anchor.side = (UIAnchor.Side)(int)(jsonObj["side"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("ox")){
			anchor.pixelOffset = new Vector2((float)(jsonObj["ox"] as JsonNode_ValueNumber), (float)(jsonObj["oy"] as JsonNode_ValueNumber));
		}
	}

}
