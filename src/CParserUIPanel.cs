/*
 * Fills a UIPanel's depth and sortingOrder from optional JSON numbers cast to int; a missing key
 * leaves the panel's own value.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIPanel:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIPanel);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIPanel panel = com as UIPanel;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("depth")){
			panel.depth = (int)(jsonObj["depth"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("sortingOrder")){
			panel.sortingOrder = (int)(jsonObj["sortingOrder"] as JsonNode_ValueNumber);
		}
	}

}
