/*
 * Fills a BoxCollider from a JSON object. parserType reports the component type this parser
 * handles, and Fill sets center from cx/cy/cz and size from sx/sy/sz. Each group is set only when
 * its first key is present, and the other two keys are then read without a check.
 */
using UnityEngine;
using System;
using MyJson;


class CParserBoxCollider:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(BoxCollider);
		}
	}
	public void Fill(Component com,IJsonNode json){
		BoxCollider box = com as BoxCollider;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("cx")){
			box.center = new Vector3(
				(float)(jsonObj["cx"] as JsonNode_ValueNumber),
				(float)(jsonObj["cy"] as JsonNode_ValueNumber),
				(float)(jsonObj["cz"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("sx")){
			box.size = new Vector3(
				(float)(jsonObj["sx"] as JsonNode_ValueNumber),
				(float)(jsonObj["sy"] as JsonNode_ValueNumber),
				(float)(jsonObj["sz"] as JsonNode_ValueNumber));
		}
	}

}
