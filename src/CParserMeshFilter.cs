/*
 * Sets a MeshFilter's sharedMesh from the Resources path in the mesh key; anything Resources.Load
 * returns that is not a Mesh becomes null through the as cast.
 */
using UnityEngine;
using System;
using MyJson;


class CParserMeshFilter:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(MeshFilter);
		}
	}
	public void Fill(Component com,IJsonNode json){
		MeshFilter filter = com as MeshFilter;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// mesh is a Resources path.
		if(jsonObj.ContainsKey("mesh")){
			filter.sharedMesh = Resources.Load((string)(jsonObj["mesh"] as JsonNode_ValueString)) as Mesh;
		}
	}

}
