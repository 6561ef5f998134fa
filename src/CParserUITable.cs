/*
 * Fills a UITable: columns is a number, and padx/pady form padding, with pady read whenever padx
 * is present. Missing keys leave the table unchanged.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUITable:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UITable);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UITable table = com as UITable;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("columns")){
			table.columns = (int)(jsonObj["columns"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("padx")){
			table.padding = new Vector2((float)(jsonObj["padx"] as JsonNode_ValueNumber), (float)(jsonObj["pady"] as JsonNode_ValueNumber));
		}
	}

}
