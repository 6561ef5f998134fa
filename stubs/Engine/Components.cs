// Stand-in for the game engine's UnityEngine API (see stubs/README.md): built-in components (render, physics, camera, light, animation, audio, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial;
		public int sortingOrder;
	}
	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } }
	}

	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class MeshCollider : Collider { public Mesh sharedMesh; }
	public class Collider2D : Behaviour { public Vector2 offset; }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

	/// <summary>Moves its object by velocity each frame (with gravity when useGravity; no collisions).</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true, isKinematic;
		internal void Step(float dt)
		{
			if (isKinematic) return;
			// Gravity is a fixed 9.81 downward and mass has no effect here, while Unity uses
			// Physics.gravity.
			if (useGravity) velocity.y -= 9.81f * dt;
			transform.position += velocity * dt;
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f;
		public bool orthographic;
		/// <summary>Normalized viewport rect.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);
		public Shader replacementShader { get; private set; }
		public string replacementTag { get; private set; }

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				// Unity returns null when no enabled camera is tagged MainCamera; this stub falls
				// back to the first enabled camera.
				Camera first = null;
				foreach (var g in GameObject.all)
				{
					if (!g.activeInHierarchy || !(g.GetComponent<Camera>() is Camera c) || !c.enabled) continue;
					if (g.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var l = transform.InverseTransformDirection(p - transform.position);
			float h = orthographic ? orthographicSize : l.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var r = pixelRect;
			return new Vector3(r.x + (l.x / (h * aspect) + 1f) * 0.5f * r.width, r.y + (l.y / h + 1f) * 0.5f * r.height, l.z);
		}
		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; this.replacementTag = replacementTag; }
	}

	/// <summary>Play state of one clip; time runs with Time.time while playing.</summary>
	public sealed class AnimationState
	{
		internal Animation anim;
		internal bool playing;
		float t0;
		double at;
		public string name;
		public AnimationClip clip;
		public float time
		{
			get { return playing && anim.isActiveAndEnabled ? t0 + (float)(Time.timeD - at) : t0; }
			set { t0 = value; at = Time.timeD; }
		}
		internal bool Running => playing && anim.isActiveAndEnabled && time < clip.length;
	}

	/// <summary>Plays one clip at a time for its length (poses are not simulated).</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] => states.Find(s => s.name == name);
		public void AddClip(AnimationClip clip, string newName)
		{
			var s = this[newName];
			if (s == null) states.Add(s = new AnimationState { anim = this, name = newName });
			s.clip = clip;
		}
		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in states) o.playing = false;
			s.time = 0;
			s.playing = true;
			return true;
		}
		/// <summary>
		/// Does nothing here, while Unity applies the pose of the playing animation.
		/// </summary>
		public void Sample() { }
		public bool isPlaying => states.Exists(s => s.Running);
	}

	/// <summary>Plays for clip.length seconds of Time (forever when loop).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		double start = double.NaN;
		public bool isPlaying => isActiveAndEnabled && !double.IsNaN(start) && clip != null && (loop || Time.timeD - start < clip.length);
		public void Play() { start = Time.timeD; }
		public void Stop() { start = double.NaN; }
		internal override void Disabled() => Stop();
	}

	/// <summary>
	/// Empty here: none of Unity's particle API exists.
	/// </summary>
	public class ParticleSystem : Component { }
}
