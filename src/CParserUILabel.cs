/*
 * Fills a UILabel: the shared widget keys (depth, size, colour) go through
 * CParserUiWidget.FillWidget first, then text and fontSize are set when present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUILabel:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UILabel);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UILabel label = com as UILabel;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		CParserUiWidget.FillWidget(label, jsonObj);
		if(jsonObj.ContainsKey("text")){
			label.text = (string)(jsonObj["text"] as JsonNode_ValueString);
		}
		if(jsonObj.ContainsKey("fontSize")){
			label.fontSize = (int)(jsonObj["fontSize"] as JsonNode_ValueNumber);
		}
	}

}
