/*
 * Fills a UIInput. label is an object ID resolved to that object's UILabel by
 * GameObjParser.IDToComponent, characterLimit is a number and value a string. They are applied in
 * that order, each only when its key is present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIInput:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIInput);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIInput input = com as UIInput;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// label is set before value, so value shows on it.
		if(jsonObj.ContainsKey("label")){
			input.label = GameObjParser.IDToComponent<UILabel>((uint)(jsonObj["label"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("characterLimit")){
			input.characterLimit = (int)(jsonObj["characterLimit"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("value")){
			input.value = (string)(jsonObj["value"] as JsonNode_ValueString);
		}
	}

}
