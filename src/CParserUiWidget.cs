/*
 * Fills a plain UIWidget through FillWidget, which the label, sprite and texture parsers also call
 * for the same keys. ToColor turns a hex string into a Color and also serves the light and button
 * parsers.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUiWidget:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIWidget);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIWidget widget = com as UIWidget;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		CParserUiWidget.FillWidget(widget, jsonObj);
	}
	/// <summary>
	/// Shared by the sprite, label and texture parsers. Every key is optional; color is a hex string,
	/// "RRGGBB" or "RRGGBBAA".
	/// </summary>
	public static void FillWidget(UIWidget widget,JsonNode_Object jsonObj){
		if(jsonObj.ContainsKey("depth")){
			widget.depth = (int)(jsonObj["depth"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("width")){
			widget.width = (int)(jsonObj["width"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("height")){
			widget.height = (int)(jsonObj["height"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("color")){
			widget.color = ToColor((string)(jsonObj["color"] as JsonNode_ValueString));
		}
	}
	public static Color ToColor(string hex){
		// A six-digit string gets "FF" appended, so alpha becomes 1: "FF8000" is parsed as
		// 0xFF8000FF.
		uint c = Convert.ToUInt32(hex.Length == 6 ? hex + "FF" : hex, 16);
		// Each byte is divided by 255, so 0xFF8000FF gives r 1, g 128/255 (about 0.502), b 0 and a
		// 1. The top byte needs no mask because shifting a uint by 24 leaves only it.
		return new Color((c >> 24) / 255f, (c >> 16 & 0xFF) / 255f, (c >> 8 & 0xFF) / 255f, (c & 0xFF) / 255f);
	}
}
