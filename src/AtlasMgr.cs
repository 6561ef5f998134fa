using UnityEngine;
using MyJson;

/// <summary>
/// Builds an atlas from its data file: {"sprites":[{"name":"a","x":0,"y":0,"w":32,"h":32}, ...]}.
/// The material is named after the atlas; its textures are set by the caller.
/// </summary>
public class AtlasMgr
{
    public static UIAtlas UIAtlasFromJson(JsonNode_Object json, string name)
    {
        GameObject obj = new GameObject(name);
        UIAtlas atlas = obj.AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        atlas.spriteMaterial.name = name;
        foreach (JsonNode_Object one in json["sprites"] as JsonNode_Array)
        {
            UISpriteData sp = new UISpriteData();
            sp.name = (string)(one["name"] as JsonNode_ValueString);
            sp.x = (int)(one["x"] as JsonNode_ValueNumber);
            sp.y = (int)(one["y"] as JsonNode_ValueNumber);
            sp.width = (int)(one["w"] as JsonNode_ValueNumber);
            sp.height = (int)(one["h"] as JsonNode_ValueNumber);
            atlas.spriteList.Add(sp);
        }
        return atlas;
    }
}
