/*
 * Fills a Transform's local position, rotation and scale from a JSON object. Each group is tested
 * only by its x key (px, rx or sx) and then built whole into a Vector3, so a missing group leaves
 * that part of the transform unchanged.
 */
using UnityEngine;
using System;
using MyJson;


class CParserTransform:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(Transform);
		}
	}
	public void Fill(Component com,IJsonNode json){
		Transform trans = com as Transform;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// Each group (px/py/pz, rx/ry/rz, sx/sy/sz) is optional; a present group needs all three keys.
		if(jsonObj.ContainsKey("px")){
			trans.localPosition = new Vector3(
				(float)(jsonObj["px"] as JsonNode_ValueNumber),
				(float)(jsonObj["py"] as JsonNode_ValueNumber),
				(float)(jsonObj["pz"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("rx")){
			// The three values are Euler angles in degrees, set in the parent's space through
			// localEulerAngles.
			trans.localEulerAngles = new Vector3(
				(float)(jsonObj["rx"] as JsonNode_ValueNumber),
				(float)(jsonObj["ry"] as JsonNode_ValueNumber),
				(float)(jsonObj["rz"] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey("sx")){
			trans.localScale = new Vector3(
				(float)(jsonObj["sx"] as JsonNode_ValueNumber),
				(float)(jsonObj["sy"] as JsonNode_ValueNumber),
				(float)(jsonObj["sz"] as JsonNode_ValueNumber));
		}
	}

}
