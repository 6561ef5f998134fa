using UnityEngine;

/// <summary>
/// What the engine's scene holds at start: the objects that the project's code looks up by name, with the
/// scripts attached to them in the editor. Building them runs their Awake, as loading the scene does.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		GameObject hall = new GameObject("UIHall");
		hall.AddComponent<UIRoot>();
		new GameObject("Camera").transform.parent = hall.transform;

		GameObject run = new GameObject("GameRunObj");
		GameObject camRoot = new GameObject("camRoot");
		camRoot.transform.parent = run.transform;
		GameObject cam = new GameObject("Main Camera");
		cam.transform.parent = camRoot.transform;
		cam.AddComponent<Camera>();
		run.AddComponent<GameRunObj>();

		GameObject sound = new GameObject("SoundHelper");
		GameObject source = new GameObject("sourceAudio");
		source.AddComponent<AudioSource>();
		source.transform.parent = sound.transform;
		sound.AddComponent<SoundHelper>();

		GameObject sdk = new GameObject("VelnetraSDK");
		sdk.AddComponent<GameIEn>();
		sdk.AddComponent<ResHelper>();
		sdk.AddComponent<HttpHelper>();
		sdk.AddComponent<MessageHelper>();
		sdk.AddComponent<VelnetraRes>();
		sdk.AddComponent<VelnetraSDK>();
	}
}
