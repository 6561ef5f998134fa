/*
 * Sets a UIDragDropContainer's reparentTarget to the transform of the object whose saved ID is
 * under "reparentTarget"; without that key the field stays unchanged.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIDragDropContainer:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIDragDropContainer);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIDragDropContainer dragd = com as UIDragDropContainer;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("reparentTarget")){
			dragd.reparentTarget = 
				GameObjParser.IDToObj((uint)(jsonObj["reparentTarget"] as JsonNode_ValueNumber))
					.transform;
		}

	}
	
}
