/*
 * Fills a UIToggle. group is a number, startsActive is a JSON number cast to bool, and
 * activeSprite is an object ID resolved to its UIWidget through GameObjParser.IDToComponent. Each
 * key is optional.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIToggle:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIToggle);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIToggle toggle = com as UIToggle;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("group")){
			toggle.group = (int)(jsonObj["group"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("startsActive")){
			toggle.startsActive = (bool)(jsonObj["startsActive"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("activeSprite")){
			toggle.activeSprite = GameObjParser.IDToComponent<UIWidget>((uint)(jsonObj["activeSprite"] as JsonNode_ValueNumber));
		}
	}

}
