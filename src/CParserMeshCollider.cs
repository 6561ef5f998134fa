/*
 * Sets a MeshCollider's sharedMesh from the Resources path in the mesh key; anything
 * Resources.Load returns that is not a Mesh becomes null through the as cast.
 */
using UnityEngine;
using System;
using MyJson;


class CParserMeshCollider:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(MeshCollider);
		}
	}
	public void Fill(Component com,IJsonNode json){
		MeshCollider coll = com as MeshCollider;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// mesh is a Resources path.
		if(jsonObj.ContainsKey("mesh")){
			coll.sharedMesh = Resources.Load((string)(jsonObj["mesh"] as JsonNode_ValueString)) as Mesh;
		}
	}

}
