/*
 * Fills a Light from a JSON object. color goes through CParserUiWidget.ToColor, so it takes the
 * same hex forms, while intensity and range are plain numbers; missing keys leave the light's
 * values as they were.
 */
using UnityEngine;
using System;
using MyJson;


class CParserLight:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(Light);
		}
	}
	public void Fill(Component com,IJsonNode json){
		Light light = com as Light;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("color")){
			light.color = CParserUiWidget.ToColor((string)(jsonObj["color"] as JsonNode_ValueString));
		}
		if(jsonObj.ContainsKey("intensity")){
			light.intensity = (float)(jsonObj["intensity"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("range")){
			light.range = (float)(jsonObj["range"] as JsonNode_ValueNumber);
		}
	}

}
