/*
 * Before each render, makes the attached camera draw every object with the assigned shader.
 */
using UnityEngine;

public class velnetraYinzi : MonoBehaviour {

	private Camera currCamera;
	
	[SerializeField] private Shader shader;

	void Awake()
	{
		currCamera = GetComponent<Camera> ();
	}
	
	void OnPreRender () {
		currCamera.SetReplacementShader(shader, string.Empty);
	}
}
