/*
 * Copies mass, useGravity and isKinematic from a JSON object onto a Rigidbody. Only keys that are
 * present are set, so other Rigidbody properties and absent keys keep their current values.
 */
using UnityEngine;
using System;
using MyJson;


class ParserRigidbody:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(Rigidbody);
		}
	}
	public void Fill(Component com,IJsonNode json){
		Rigidbody body = com as Rigidbody;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// The flags are numbers cast to bool, like "active".
		if(jsonObj.ContainsKey("mass")){
			body.mass = (float)(jsonObj["mass"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("useGravity")){
			body.useGravity = (bool)(jsonObj["useGravity"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("isKinematic")){
			body.isKinematic = (bool)(jsonObj["isKinematic"] as JsonNode_ValueNumber);
		}
	}

}
