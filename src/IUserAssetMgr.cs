/*
 * Lookup contract returning meshes, textures and atlases by name.
 */
using UnityEngine;

public interface IUserAssetMgr
{
	Mesh GetMesh(string name);
	Texture2D GetTexture(string name);
	UIAtlas GetAtlas(string name);
}
