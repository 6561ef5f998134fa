/*
 * Registers the table's blank assets under their Resources paths, building every prefab through
 * Prefab so it is registered before its children and components are added. The tile prefab gets an
 * Animation, a BoxCollider and a face child with mesh filter and renderer, with Majiang added
 * last. Materials and clips are made one per enum name, and the two cards share Card for their
 * sprite tree.
 */
using UnityEngine;

/// <summary>Blank placeholders for the table's editor assets: tile, its meshes, materials, flags and clips; the cards.</summary>
public static partial class Placeholders
{
	public static void RegisterTable()
	{
		GameObject mj = Prefab("mjPrefabs/mj");
		mj.AddComponent<Animation>();
		mj.AddComponent<BoxCollider>();
		GameObject face = new GameObject("face");
		face.transform.parent = mj.transform;
		face.AddComponent<MeshFilter>();
		face.AddComponent<MeshRenderer>();
		mj.AddComponent<Majiang>();

		GameObject meshes = Prefab("mjPrefabs/mjMeshes");
		// Makes 45 children whose names run from -3 to 41; each child and its mesh carry the value
		// as name, so child "-3" holds mesh "-3".
		for (int v = -3; v < 42; v++)
		{
			GameObject m = new GameObject(v.ToString());
			m.transform.parent = meshes.transform;
			m.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = v.ToString() };
		}
		foreach (string col in System.Enum.GetNames(typeof(MjColor)))
			Resources.Register("mjMaterial/" + col, new Material(Shader.Find("Diffuse")) { name = col });
		// Makes two flag prefabs, flg0 and flg1, each with a mark child that holds a renderer.
		for (int i = 0; i < 2; i++)
		{
			GameObject flg = Prefab("mjPrefabs/flg" + i);
			GameObject mark = new GameObject("mark");
			mark.transform.parent = flg.transform;
			mark.AddComponent<MeshRenderer>();
		}
		foreach (string ani in System.Enum.GetNames(typeof(MjAni)))
			Resources.Register("Animations/" + ani, new AnimationClip { name = ani, length = 0.5f });

		Card("pkPrefabs/pokerMini", "back", "paival", "dahua").AddComponent<PokerMini>();
		GameObject pk = Card("pkPrefabs/poker", "back", "paival", "dahua", "xiaohua", "cover", "flgdz");
		pk.AddComponent<BoxCollider>();
		pk.AddComponent<Poker>();
	}

	static GameObject Card(string path, params string[] sprites)
	{
		GameObject card = Prefab(path);
		GameObject root = new GameObject("root");
		root.transform.parent = card.transform;
		foreach (string s in sprites)
		{
			GameObject sp = new GameObject(s);
			sp.transform.parent = root.transform;
			sp.AddComponent<UISprite>();
		}
		return card;
	}
}
