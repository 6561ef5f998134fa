/*
 * Fills a UIWrapContent: itemSize is cast to int and cullContent is a JSON number cast to bool.
 * Each is set only when its key is present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIWrapContent:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIWrapContent);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIWrapContent wrap = com as UIWrapContent;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("itemSize")){
			wrap.itemSize = (int)(jsonObj["itemSize"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("cullContent")){
			wrap.cullContent = (bool)(jsonObj["cullContent"] as JsonNode_ValueNumber);
		}
	}

}
