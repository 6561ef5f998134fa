/*
 * Copies a UIButtonScale's settings from a JSON object: an optional tween target, found by saved
 * ID among the objects built in the current GameObjParser.FromJson run, then hover and pressed
 * scale vectors and a duration.
 */
using UnityEngine;
using System;
using MyJson;
/// <summary>
/// Parser button scale.
/// </summary>
class CParserUIButtonScale:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIButtonScale);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIButtonScale uiButtonScale = com as UIButtonScale;
		JsonNode_Object jsonObj = json as JsonNode_Object;

		// Only tweenTarget is optional; the seven scale and duration keys are read whether or not
		// they are present.
		if(jsonObj.HaveDictItem("tweenTarget")){
			uiButtonScale.tweenTarget = GameObjParser.IDToObj(
				(uint)(jsonObj["tweenTarget"] as JsonNode_ValueNumber)
				).transform;
		}

		uiButtonScale.hover.x = (float)(jsonObj["hox"] as JsonNode_ValueNumber);
		uiButtonScale.hover.y = (float)(jsonObj["hoy"] as JsonNode_ValueNumber);
		uiButtonScale.hover.z = (float)(jsonObj["hoz"] as JsonNode_ValueNumber);

		uiButtonScale.pressed.x = (float)(jsonObj["prex"] as JsonNode_ValueNumber);
		uiButtonScale.pressed.y = (float)(jsonObj["prey"] as JsonNode_ValueNumber);
		uiButtonScale.pressed.z = (float)(jsonObj["prez"] as JsonNode_ValueNumber);

		uiButtonScale.duration = (float)(jsonObj["Duration"] as JsonNode_ValueNumber);
	}

}
