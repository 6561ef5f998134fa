/*
 * Fills a UIGrid's arrangement, cell width, cell height and maxPerLine from optional keys.
 * arrangement is cast from the number through int to the enum, and maxPerLine is cast to int, so a
 * JSON object missing a key keeps the grid's existing value for it.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIGrid:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIGrid);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIGrid grid = com as UIGrid;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// arrangement is the UIGrid.Arrangement value as a number.
		if(jsonObj.ContainsKey("arrangement")){
			grid.arrangement = (UIGrid.Arrangement)(int)(jsonObj["arrangement"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("cellWidth")){
			grid.cellWidth = (float)(jsonObj["cellWidth"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("cellHeight")){
			grid.cellHeight = (float)(jsonObj["cellHeight"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("maxPerLine")){
			grid.maxPerLine = (int)(jsonObj["maxPerLine"] as JsonNode_ValueNumber);
		}
	}

}
