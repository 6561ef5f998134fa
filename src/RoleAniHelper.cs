/*
 * Creates and reskins Spine role animations through a lazily created singleton. LoadRole
 * instantiates a shared prefab and places it under a parent. ChangeRole then loads the role's
 * skeleton data and material from Resources, caching both by name, and applies the role's offset,
 * scale and rotation from the RoleAni config, which is read once through ResManage.
 */
using UnityEngine;
using System.Collections.Generic;
using MyJson;

public class RoleAniHelper{

	RoleAniHelper(){}

	static RoleAniHelper self = null;

	RoleAniConfig roleconfig;

	/// <summary>
	/// Sets the role depth.
	/// </summary>
	/// <param name="ani">Ani.</param>
	/// <param name="panel">Panel.</param>
	public void SetRoleDepth(roleAni ani,UIPanel panel){
		MeshRenderer render = ani.Ani.GetComponent<MeshRenderer> ();
		// Sets the order one above the panel's, so the role's mesh draws over that panel.
		render.sortingOrder = panel.sortingOrder + 1;
	}

	/// <summary>
	/// Gets the role config.
	/// </summary>
	/// <value>The role config.</value>
	public RoleAniConfig RoleConfig{
		get{
			// Loaded on first access and kept for the helper's lifetime; later config changes in
			// ResManage are not picked up.
			if(roleconfig == null){
				roleconfig = new RoleAniConfig();
				roleconfig.Unserialized(ResManage.Self.GetConfig( "RoleAni" ));
			}
			return roleconfig;
		}
	}

	/// <summary>
	/// Gets the self.
	/// </summary>
	/// <value>The self.</value>
	public static RoleAniHelper Self{
		get{
			if(self == null){
				self = new RoleAniHelper();
			}
			return self;
		}
	}



	GameObject objRole;
	/// <summary>
	/// Loads the role.
	/// </summary>
	/// <returns>The role.</returns>
	/// <param name="role">Role.</param>
	/// <param name="trans">Transform.</param>
	/// <param name="scale">Scale.</param>
	/// <param name="pos">Position.</param>
	public roleAni LoadRole(string role,Transform trans,float scale,Vector3 pos,bool clip){

		if (objRole == null) {
			objRole = Resources.Load ("RoleAni/objRole") as GameObject;
		}
		GameObject objInst = GameObject.Instantiate (objRole);

		roleAni ani = objInst.GetComponent<roleAni>();
		ani.tranSelf.parent = trans;
		ani.tranSelf.localScale = Vector3.one * scale;
		ani.tranSelf.localPosition = pos;
		ani.tranSelf.localRotation = Quaternion.identity;

		ani.Init ();
		ChangeRole (ani, role, clip);

		return ani;
	}

	public void ChangeRole(roleAni ani,string role,bool clip){
		if(ani == null) {
			return;
		}

		string skeletonName = role;
		if (clip) { // 是否裁剪会两个不同的骨骼模型
			skeletonName = role + "_z";
		}

		// Example: role "r1" with clip gives skeleton key "r1_z", loaded from
		// "RoleAni/r1/r1_z_SkeletonData", and material "r1_Material 1", loaded from
		// "RoleAni/r1/r1_Material 1". A failed load still stores null under its key, so it is not
		// retried.
		if (!dicData.ContainsKey (skeletonName)) {
			SkeletonDataAsset asset = (Resources.Load (string.Format ("RoleAni/{0}/{1}_SkeletonData", role, skeletonName)) as SkeletonDataAsset);
			dicData.Add (skeletonName, asset);
		}

		string materialName = string.Format ("{0}_Material", role);
		if (clip) { // 是否裁剪会两个不同的骨骼材质
			materialName += " 1";
		}
		if (!dicMat.ContainsKey (materialName)) {
			dicMat.Add (materialName, Resources.Load (string.Format ("RoleAni/{0}/{1}", role, materialName)) as Material);
		}

		ani.Init ();

		// A role absent from the config throws at the first config lookup. The error is logged and
		// the remaining steps, including material and skeleton assignment, are skipped, while the
		// shadow is already set.
		try {
			ani.SetShadow (!clip);
			ani.tranAni.localPosition = RoleConfig.RoleAniDic [role].offset;
			ani.tranAni.localScale = RoleConfig.RoleAniDic [role].scale;
			ani.tranAni.localRotation = Quaternion.Euler (RoleConfig.RoleAniDic [role].rotation);
			ani.CurrMaterial = dicMat[materialName];
			ani.Ani.skeletonDataAsset = dicData [skeletonName];
			ani.Ani.Reset ();
		} catch (System.Exception e) {
			Debug.LogError("Error:not found Role;role=="+role+"=="+"clip=="+clip+"err = " +e.Message);
		}
	}

	Dictionary<string, SkeletonDataAsset> dicData = new Dictionary<string,SkeletonDataAsset> ();
	Dictionary<string, Material> dicMat = new Dictionary<string,Material> ();
}
