using UnityEngine;

public static partial class Placeholders
{
	/// <summary>Effect prefabs (a particle system with a renderer child), the text font and the clip the project plays.</summary>
	public static void RegisterSound()
	{
		foreach (string name in System.Enum.GetNames(typeof(ParticleName)))
		{
			GameObject eff = Prefab("Particle/" + name);
			eff.AddComponent<ParticleSystem>();
			GameObject render = new GameObject("render");
			render.AddComponent<MeshRenderer>();
			render.transform.parent = eff.transform;
		}
		Resources.Register("Font/Text", new Font("Text"));
		Resources.Register("Sound/camera", AudioClip.Create("camera", 4410, 1, 44100, false));
	}
}
