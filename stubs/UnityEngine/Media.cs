// Stand-in for Unity: sound and pictures as plain values (AudioSource, Light, renderers, Material, Mesh, ParticleSystem, Animator, Sprite); nothing is heard or drawn.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class Sprite : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		private float _volume = 1f;
		public float volume {
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0f, 1f); }
		}

		// Clips have no length here, so a source plays until stopped or paused.
		public bool isPlaying { get; private set; }
		private bool paused;

		public void Play() { isPlaying = true; paused = false; }
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset = new Vector2(0f, 0f);
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		private Material _sharedMaterial;
		// Every renderer here carries a material, as the renderers of the game's assets do.
		public Material sharedMaterial {
			get { if (_sharedMaterial == null) _sharedMaterial = new Material(); return _sharedMaterial; }
			set { _sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public float widthMultiplier = 1f;

		private Vector3[] positions = new Vector3[0];

		public int positionCount {
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetVertexCount(int count) { positionCount = count; }

		public void SetPosition(int index, Vector3 position) {
			if (index >= 0 && index < positions.Length)
				positions[index] = position;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear() {
			vertices = new Vector3[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		private Mesh _mesh;
		// As in Unity, asking for the mesh of an empty filter gives it a new one.
		public Mesh mesh {
			get { if (_mesh == null) _mesh = new Mesh(); return _mesh; }
			set { _mesh = value; }
		}
	}

	public class ParticleSystem : Component
	{
		// A handle on the system, as in Unity: `var e = ps.emission; e.enabled = false;` changes the system.
		public struct EmissionModule
		{
			private ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled {
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}
		}

		private bool emissionEnabled = true;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
	}

	public class Animator : Behaviour { }
}
