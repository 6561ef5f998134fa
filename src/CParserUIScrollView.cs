/*
 * Fills only a UIScrollView's movement; any other key in the JSON object is ignored, and without
 * movement Fill changes nothing.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIScrollView:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIScrollView);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIScrollView scroll = com as UIScrollView;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// movement is the UIScrollView.Movement value as a number.
		if(jsonObj.ContainsKey("movement")){
			scroll.movement = (UIScrollView.Movement)(int)(jsonObj["movement"] as JsonNode_ValueNumber);
		}
	}

}
