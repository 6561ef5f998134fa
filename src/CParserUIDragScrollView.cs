/*
 * Points a UIDragScrollView at the UIScrollView on the object whose saved ID is under
 * "scrollView", looked up among objects built in the current load.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIDragScrollView:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIDragScrollView);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIDragScrollView dragd = com as UIDragScrollView;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey("scrollView")){
			dragd.scrollView = 
				GameObjParser.IDToObj((uint)(jsonObj["scrollView"] as JsonNode_ValueNumber))
					.GetComponent<UIScrollView>();
		}
	}
	
}
