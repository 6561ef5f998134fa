/*
 * Fills a UIButton. tweenTarget is an object ID turned into a GameObject by GameObjParser.IDToObj
 * after the JSON number is cast to uint. hover and pressed colours go through
 * CParserUiWidget.ToColor. The three keys are independent, and each is optional.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIButton:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIButton);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIButton button = com as UIButton;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// Colours are hex strings, "RRGGBB" or "RRGGBBAA".
		if(jsonObj.ContainsKey("tweenTarget")){
			button.tweenTarget = GameObjParser.IDToObj((uint)(jsonObj["tweenTarget"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("hover")){
			button.hover = CParserUiWidget.ToColor((string)(jsonObj["hover"] as JsonNode_ValueString));
		}
		if(jsonObj.ContainsKey("pressed")){
			button.pressed = CParserUiWidget.ToColor((string)(jsonObj["pressed"] as JsonNode_ValueString));
		}
	}

}
