/*
 * Fills a UISlider: foregroundWidget is resolved from an object ID through
 * GameObjParser.IDToComponent before value is set from a JSON number. Both keys are optional.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUISlider:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UISlider);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UISlider slider = com as UISlider;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("foregroundWidget")){
			slider.foregroundWidget = GameObjParser.IDToComponent<UIWidget>((uint)(jsonObj["foregroundWidget"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("value")){
			slider.value = (float)(jsonObj["value"] as JsonNode_ValueNumber);
		}
	}

}
