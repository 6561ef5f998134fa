/*
 * Fills a UISprite: the shared widget keys go through CParserUiWidget.FillWidget, then the atlas
 * is fetched by name from ResManage.Self. spriteName is set after the atlas, and each is set only
 * when present.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUISprite:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UISprite);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UISprite sprite = com as UISprite;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		CParserUiWidget.FillWidget(sprite, jsonObj);
		// atlas is the atlas name that ResManage.GetAtlas loads.
		if(jsonObj.ContainsKey("atlas")){
			sprite.atlas = ResManage.Self.GetAtlas((string)(jsonObj["atlas"] as JsonNode_ValueString));
		}
		if(jsonObj.ContainsKey("spriteName")){
			sprite.spriteName = (string)(jsonObj["spriteName"] as JsonNode_ValueString);
		}
	}

}
