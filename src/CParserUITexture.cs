/*
 * Fills a UITexture: the shared widget keys go through CParserUiWidget.FillWidget, then
 * mainTexture is fetched by name from ResManage.Self when the key is present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUITexture:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UITexture);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UITexture tex = com as UITexture;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		CParserUiWidget.FillWidget(tex, jsonObj);
		// mainTexture is the texture name that ResManage.GetTexture loads.
		if(jsonObj.ContainsKey("mainTexture")){
			tex.mainTexture = ResManage.Self.GetTexture((string)(jsonObj["mainTexture"] as JsonNode_ValueString));
		}
	}

}
