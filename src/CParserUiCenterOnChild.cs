/*
 * Fills a UICenterOnChild's springStrength and nextPageThreshold from optional JSON numbers cast
 * to float; a missing key keeps the component's current value.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUiCenterOnChild:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UICenterOnChild);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UICenterOnChild center = com as UICenterOnChild;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("springStrength")){
			center.springStrength = (float)(jsonObj["springStrength"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("nextPageThreshold")){
			center.nextPageThreshold = (float)(jsonObj["nextPageThreshold"] as JsonNode_ValueNumber);
		}
	}

}
