/*
 * Fills a MeshRenderer. material is loaded by path and set as sharedMaterial, becoming null when
 * the loaded object is not a Material, and sortingOrder is cast from the JSON number to int; each
 * key is optional.
 */
using UnityEngine;
using System;
using MyJson;


class CParserMeshRenderer:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(MeshRenderer);
		}
	}
	public void Fill(Component com,IJsonNode json){
		MeshRenderer render = com as MeshRenderer;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// material is a Resources path.
		if(jsonObj.ContainsKey("material")){
			render.sharedMaterial = Resources.Load((string)(jsonObj["material"] as JsonNode_ValueString)) as Material;
		}
		if(jsonObj.ContainsKey("sortingOrder")){
			render.sortingOrder = (int)(jsonObj["sortingOrder"] as JsonNode_ValueNumber);
		}
	}

}
