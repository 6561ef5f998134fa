/*
 * Fills a UIPlaySound. The clip is loaded through Resources.Load and kept only if it is an
 * AudioClip, the trigger number is cast to the enum, and volume is a float. Each key is optional.
 */
using UnityEngine;
using System;
using MyJson;


class CParserUIPlaySound:IComponentParser
{
	public System.Type parserType {
		get {
			return typeof(UIPlaySound);
		}
	}
	public void Fill(Component com,IJsonNode json){
		UIPlaySound sound = com as UIPlaySound;
		JsonNode_Object jsonObj = json as JsonNode_Object;
		// audioClip is a Resources path; trigger the UIPlaySound.Trigger value as a number.
		if(jsonObj.ContainsKey("audioClip")){
			sound.audioClip = Resources.Load((string)(jsonObj["audioClip"] as JsonNode_ValueString)) as AudioClip;
		}
		if(jsonObj.ContainsKey("trigger")){
			sound.trigger = (UIPlaySound.Trigger)(int)(jsonObj["trigger"] as JsonNode_ValueNumber);
		}
		if(jsonObj.ContainsKey("volume")){
			sound.volume = (float)(jsonObj["volume"] as JsonNode_ValueNumber);
		}
	}

}
