/*
 * Fills a UIScrollBar. foregroundWidget is an object ID resolved to its UIWidget through
 * GameObjParser.IDToComponent, then value and barSize are set from JSON numbers, each only when
 * its key is present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIScrollBar:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIScrollBar);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIScrollBar bar = com as UIScrollBar;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("foregroundWidget")){
			bar.foregroundWidget = GameObjParser.IDToComponent<UIWidget>((uint)(jsonObj["foregroundWidget"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("value")){
			bar.value = (float)(jsonObj["value"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("barSize")){
			bar.barSize = (float)(jsonObj["barSize"] as JsonNode_ValueNumber);
		}
	}

}
