// Stand-in for Unity's built-in components that the code uses: Camera (settings only, nothing is
// rendered), AudioSource (plays in real time: isPlaying ends when the clip's length has passed
// unless it loops), Renderer and its kinds (shared and per-renderer materials)
// and the types that only appear as component types.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects.ToArray())
					if (go.tag == "MainCamera" && go.activeInHierarchy) { var c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}

		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public Matrix4x4 projectionMatrix { get; set; }
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startedAt, pausedAt;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;

		float Elapsed => (paused ? pausedAt : Time.realtimeSinceStartup) - startedAt;
		public bool isPlaying => playing && !paused && clip && (loop || Elapsed < clip.length);
		/// <summary>Starts the clip, or resumes it when paused.</summary>
		public void Play()
		{
			if (paused && playing) { paused = false; startedAt += Time.realtimeSinceStartup - pausedAt; return; }
			playing = clip != null; paused = false; startedAt = Time.realtimeSinceStartup;
		}
		public void Stop() { playing = paused = false; }
		public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.realtimeSinceStartup; } }
		internal override void OnDeactivated() => Stop();
		internal override void OnDestroyed() => Stop();
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool instanced;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { mats = value == null ? new Material[0] : new[] { value }; instanced = false; } }
		/// <summary>The renderer's own copies of its materials, made on first use, as Unity does.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced) { mats = System.Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }); instanced = true; }
				return (Material[])mats.Clone();
			}
		}
		public Material material { get { var m = materials; return m.Length > 0 ? m[0] : null; } }
	}

	public class MeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer { }
	public sealed class LineRenderer : Renderer { }
	public sealed class MeshFilter : Component { }
	public class Animator : Behaviour { }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public sealed class ParticleSystem : Component { }
}
