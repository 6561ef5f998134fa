/*
 * Holds per-role transform settings keyed by role name and converts them to and from a JSON object
 * whose RoleAniDic member maps each name to a RoleAniItem object.
 */
using UnityEngine;
using System.Collections.Generic;
using MyJson;

public class RoleAniConfig : VoBase {
	public Dictionary<string,RoleAniItem> RoleAniDic;
	
	public override IJsonNode Serialized ()
	{
		JsonNode_Object tmp = new JsonNode_Object();
		if(RoleAniDic == null){
			tmp[ "RoleAniDic" ] = jsonNull();
		}else{
			JsonNode_Object tempArr = new JsonNode_Object();
			foreach( KeyValuePair<string,RoleAniItem> kv in RoleAniDic ){
				tempArr[ kv.Key ] = kv.Value == null ? jsonNull() : kv.Value.Serialized();
			}
			tmp[ "RoleAniDic" ] = tempArr;
		}
		
		
		return tmp;
	}
	
	public override void Unserialized (IJsonNode json)
	{
		JsonNode_Object jsonObj = json as JsonNode_Object;
		if(jsonObj.ContainsKey( "RoleAniDic" ) && jsonObj[ "RoleAniDic" ].IsNull() == false ){
			JsonNode_Object jsonKV = jsonObj[ "RoleAniDic" ] as JsonNode_Object;
			RoleAniDic = new Dictionary<string, RoleAniItem>();
			foreach( KeyValuePair<string, IJsonNode> kvj in jsonKV ){
				// Null entries are skipped, so a key written as null by Serialized is absent after
				// reading back. A missing or null RoleAniDic leaves the field unchanged.
				if( kvj.Value.IsNull() == false ){
					RoleAniItem tempItem = new RoleAniItem();
					tempItem.Unserialized( ((JsonNode_Object)(kvj.Value)) );
					RoleAniDic[ kvj.Key ] = tempItem;
				}
			}
		}
	}
}
