/*
 * Acts as a resource cache reached through the static Self. Each getter builds a Resources path
 * from its argument and loads the asset on the first request. It stores the result in a dictionary
 * under that argument, then returns either the cached asset or a new instance of a cached prefab.
 * Most dictionary-backed getters also cache a failed load as null, so it is not retried. Sounds
 * map one name to a list of clip variants, and one of them is picked at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResHelper : MonoBehaviour {

	Dictionary<sbyte , Mesh> dicMeshes = new Dictionary<sbyte , Mesh>();

	Dictionary<MjAni , AnimationClip> dicAniClip = new Dictionary<MjAni, AnimationClip>();

	Dictionary<MjColor , Material> dicMjMat = new Dictionary<MjColor , Material>();
	
	Dictionary<int , Object> dicFlgObj = new Dictionary<int , Object>();

	Dictionary<string , Object> dicEffObj = new Dictionary<string , Object>();

	Dictionary<string , List<AudioClip>> AllSound = new Dictionary<string, List<AudioClip>>();
	public Dictionary<string , Object> AllParticle = new Dictionary<string, Object>();
	public Dictionary<string , UIFont> AllFont = new Dictionary<string, UIFont>();

	
	Transform mjMesh = null;
	Object mjPrefab;
	
	Object pkPrefab;
	Object pkPrefabMini;

	Dictionary<string , Font> unityFont = new Dictionary<string, Font> ();
	
	private static ResHelper self = null;

	public static ResHelper Self {
		get { return self; }
	}
	void Awake()
	{
		// Only the first instance becomes Self. Later instances still run but cannot be reached
		// through Self.
		if (self == null) {
			self = this;
		}
	}

	public Mesh GetMjMesh(sbyte val)
	{
		if (mjMesh == null) {
			// The mesh prefab is instantiated once and kept. Each mesh is then found by a child
			// named after the value, so val -3 looks up child "-3".
			mjMesh =( Instantiate(Resources.Load("mjPrefabs/mjMeshes")) as GameObject).transform;
		}
		if(!dicMeshes.ContainsKey(val))
		{
			dicMeshes.Add(val , mjMesh.FindChild(val.ToString()).GetComponent<MeshFilter>().mesh);
		}
		return dicMeshes[val];
	}

	public Majiang GetMajiang()
	{
		if (mjPrefab == null) {
			mjPrefab = Resources.Load("mjPrefabs/mj");
		}
		// Every call instantiates a new copy. Only the prefab reference is cached, and it is
		// reloaded for as long as it stays null.
		return (Instantiate(mjPrefab) as GameObject).GetComponent<Majiang>();
	}

	public Poker GetPoker()
	{
		if (pkPrefab == null) {
			pkPrefab = Resources.Load("pkPrefabs/poker");
		}
		return (Instantiate(pkPrefab) as GameObject).GetComponent<Poker>();
	}

	public PokerMini GetPokerMini()
	{
		if (pkPrefabMini == null) {
			pkPrefabMini =( Resources.Load("pkPrefabs/pokerMini"));
		}
		return (Instantiate(pkPrefabMini) as GameObject).GetComponent<PokerMini>();
	}

	public AnimationClip GetMjAni(MjAni val)
	{
		if (!dicAniClip.ContainsKey(val)) {
			dicAniClip.Add(val , Resources.Load("Animations/" + val.ToString()) as AnimationClip);
		}
		return dicAniClip [val];
	}

	public Material GetMjMaterial(MjColor col)
	{
		if (!dicMjMat.ContainsKey (col)) {
			dicMjMat.Add(col , Resources.Load("mjMaterial/" + col.ToString()) as Material);
		}
		return dicMjMat [col];
	}
	
	public GameObject GetMjFlg(int flg)
	{
		if (!dicFlgObj.ContainsKey(flg)) {
			dicFlgObj.Add(flg  , Resources.Load("mjPrefabs/flg" + flg));
		}

		// A missing prefab stays cached as null, so later calls return null without calling
		// Resources.Load again.
		if (dicFlgObj[flg] != null) {
			return Instantiate(dicFlgObj[flg]) as GameObject;
		}
		
		return null;
	}
	
	public GameObject GetEffect(string idx)
	{
		if (!dicEffObj.ContainsKey(idx)) {
			dicEffObj.Add(idx, Resources.Load("mjPrefabs/eff_" + idx));
		}
		if (dicEffObj [idx] != null) {
			return Instantiate(dicEffObj[idx]) as GameObject;
		}
		return null;
	}
	public AudioClip LoadSound(string name)
	{
		// The plain name is tried first. If it is absent, variants name_1 to name_3 are loaded
		// until the first gap. For example, name_1 and name_2 present with name_3 absent gives a
		// two-clip list.
		if(!AllSound.ContainsKey(name))
		{
			List<AudioClip> clips = new List<AudioClip>();
			AudioClip clip = Resources.Load("Sound/" + name) as AudioClip;
			if(clip != null)
			{
				clips.Add(clip);
			}else{
				for(int i = 1 ; i < 4 ; i ++)
				{
					clip = Resources.Load("Sound/" + name + "_" + i) as AudioClip;
					if(clip == null)
						break;
					clips.Add(clip);
				}
			}
			// An empty list is still stored, so an unknown name keeps returning null without
			// reloading.
			AllSound.Add(name, clips);
		}
		int count = AllSound[name].Count;
		// Random.Range with int bounds excludes the maximum, so with count 3 the index is 0, 1 or
		// 2.
		if(count == 1)
			return AllSound[name][0];
		if(count > 1)
			return AllSound[name][Random.Range(0, count)];
		return null;
	}

	public void LoadGameSoundFromCache(Object[] sounds)
	{
		// Every cached key that contains an underscore is dropped first. Keys without one keep
		// their existing lists, and the incoming clips are appended to them.
		List<string> removeKeys = new List<string>();
		foreach(string key in AllSound.Keys)
		{
			if(key.Contains("_"))
				removeKeys.Add(key);
		}
		foreach(string key in removeKeys)
		{
			AllSound.Remove(key);
		}
		foreach(Object sound in sounds)
		{
			string soundName = sound.name;
			// The last two characters are cut off to find the group, so "win_2" is added to the
			// list for "win".
			if(soundName.Contains("_"))
				soundName = soundName.Substring(0, soundName.Length - 2);
			if(!AllSound.ContainsKey(soundName))
			{
				AllSound.Add(soundName, new List<AudioClip>());
			}
			AllSound[soundName].Add(sound as AudioClip);
		}
	}
	
	public GameObject LoadParticle(string name)
	{
		if(!AllParticle.ContainsKey(name))
		{
			AllParticle.Add(name, Resources.Load("Particle/" + name));
			
		}
		if(AllParticle[name] != null)
			return Instantiate(AllParticle[name]) as GameObject;

		return null;
	}
	
	public UIFont LoadFont(string name)
	{
		if(!AllFont.ContainsKey(name))
		{
			AllFont.Add(name, Resources.Load<UIFont>("Font/" + name));
			
		}
		if(AllFont[name] != null)
			return AllFont[name];

		return null;
	}
	public Font GetUnityFont(string name)
	{
		string fontname = "Text";
		if(!unityFont.ContainsKey(fontname)) {
			unityFont.Add(fontname , Resources.Load("Font/" + fontname) as Font);
		}
		return unityFont[fontname];
	}
}
