/*
 * Fills a UIPopupList. An items array replaces the current list, which is cleared first so entries
 * are not appended to the old ones. value is then set, after the items.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIPopupList:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIPopupList);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIPopupList popup = com as UIPopupList;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("items")){
			popup.items.Clear();
			foreach(IJsonNode one in jsonObj["items"] as JsonNode_Array)
				popup.items.Add((string)(one as JsonNode_ValueString));
		}
		if(jsonObj.ContainsKey("value")){
			popup.value = (string)(jsonObj["value"] as JsonNode_ValueString);
		}
	}

}
