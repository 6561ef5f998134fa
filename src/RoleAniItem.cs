/*
 * Stores one role's local offset, Euler rotation and scale, and converts them to and from a JSON
 * object holding each vector as a three-number array.
 */
using UnityEngine;
using MyJson;

public class RoleAniItem : VoBase {
	
	public Vector3 offset = Vector3.zero;
	public Vector3 rotation = Vector3.zero;

	public Vector3 scale = Vector3.one;
	
	/// <summary>
	/// Writes the keys in the order offset, scale, rotation; each array lists x, y, z.
	/// </summary>
	public override IJsonNode Serialized ()
	{
		JsonNode_Object tmp = new JsonNode_Object();
		JsonNode_Array tempArr = new JsonNode_Array();
		tempArr.Add(new JsonNode_ValueNumber(offset.x));
		tempArr.Add(new JsonNode_ValueNumber(offset.y));
		tempArr.Add(new JsonNode_ValueNumber(offset.z));

		tmp[ "offset" ] = tempArr;

		tempArr = new JsonNode_Array();
		tempArr.Add(new JsonNode_ValueNumber(scale.x));
		tempArr.Add(new JsonNode_ValueNumber(scale.y));
		tempArr.Add(new JsonNode_ValueNumber(scale.z));
		tmp["scale"] = tempArr;

		tempArr = new JsonNode_Array();
		tempArr.Add(new JsonNode_ValueNumber(rotation.x));
		tempArr.Add(new JsonNode_ValueNumber(rotation.y));
		tempArr.Add(new JsonNode_ValueNumber(rotation.z));
		tmp["rotation"] = tempArr;
		
		return tmp;
	}
	
	/// <summary>
	/// Each key that is missing or null keeps its current value, so a fresh item defaults to zero
	/// offset and rotation and unit scale. Arrays are read by index 0 to 2 as x, y, z; for example,
	/// "scale": [2, 2, 1] gives Vector3(2, 2, 1).
	/// </summary>
	public override void Unserialized (IJsonNode json)
	{
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey( "offset" ) && jsonObj[ "offset" ].IsNull() == false ){
			JsonNode_Array oVector3 = jsonObj[ "offset" ] as JsonNode_Array;
			offset = new Vector3((float)( oVector3[ 0 ] as JsonNode_ValueNumber),
			                         (float)( oVector3[ 1 ] as JsonNode_ValueNumber),
			                         (float)( oVector3[ 2 ] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey( "scale" ) && jsonObj[ "scale" ].IsNull() == false ){
			JsonNode_Array oVector3 = jsonObj[ "scale" ] as JsonNode_Array;
			scale = new Vector3((float)( oVector3[ 0 ] as JsonNode_ValueNumber),
			                        (float)( oVector3[ 1 ] as JsonNode_ValueNumber),
			                        (float)( oVector3[ 2 ] as JsonNode_ValueNumber));
		}
		if(jsonObj.ContainsKey( "rotation" ) && jsonObj[ "rotation" ].IsNull() == false ){
			JsonNode_Array oVector3 = jsonObj[ "rotation" ] as JsonNode_Array;
			// RoleAniHelper passes rotation to Quaternion.Euler, so the values are degrees.
			rotation = new Vector3((float)( oVector3[ 0 ] as JsonNode_ValueNumber),
			                            (float)( oVector3[ 1 ] as JsonNode_ValueNumber),
			                            (float)( oVector3[ 2 ] as JsonNode_ValueNumber));
		}
	}
}
