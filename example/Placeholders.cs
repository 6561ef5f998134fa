using UnityEngine;

/// <summary>
/// Blank placeholders for the editor assets that the jobs load through Resources.Load (prefabs, skeleton
/// data, materials). They carry the project's own components and the children each Awake looks up.
/// </summary>
public static partial class Placeholders
{
	public static void Register()
	{
		GameObject role = Prefab("RoleAni/objRole");
		GameObject ani = new GameObject("ani");
		ani.transform.parent = role.transform;
		ani.AddComponent<MeshFilter>();
		ani.AddComponent<MeshRenderer>();
		ani.AddComponent<SkeletonAnimation>();
		new GameObject("shadow").transform.parent = role.transform;
		role.AddComponent<roleAni>();
		SkeletonDataAsset data = new SkeletonDataAsset(RoleAniName.idle1, RoleAniName.idle2, RoleAniName.play, RoleAniName.happy,
			RoleAniName.sad, RoleAniName.win, RoleAniName.lose, RoleAniName.other1, RoleAniName.other2);
		data.name = "10004_SkeletonData";
		Resources.Register("RoleAni/10004/10004_SkeletonData", data);
		Resources.Register("RoleAni/10004/10004_Material", new Material(Shader.Find("Spine/Skeleton")) { name = "10004_Material" });
		RegisterTable();
		RegisterSound();
	}

	/// <summary>An object registered under path before it is filled: an asset, out of the scene, as a prefab is.</summary>
	public static GameObject Prefab(string path)
	{
		GameObject obj = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Register(path, obj);
		return obj;
	}
}
