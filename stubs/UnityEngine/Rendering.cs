// Stand-in for the engine (not the engine itself): drawing, meshes, sound and the camera are plain
// stored values and flags. Nothing is rendered or played; the host reads what would be shown.
namespace UnityEngine {

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Material : Object {
		public Texture mainTexture;
		public Material(string name, Texture mainTexture) {
			this.name = name;
			this.mainTexture = mainTexture;
		}
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class MeshFilter : Component {
		Mesh _mesh;
		public Mesh mesh {
			get { return _mesh ?? (_mesh = new Mesh()); }
			set { _mesh = value; }
		}
	}

	public class Mesh : Object {
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		// Nothing is lit, so there are no normals to work out.
		public void RecalculateNormals() { }
	}

	/// <summary>Play and Stop set isPlaying; a sound plays until it is stopped.</summary>
	public class AudioSource : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Component {
		public Color backgroundColor;
		/// <summary>The first live camera.</summary>
		public static Camera main { get { return Engine.FindLive<Camera>(); } }
	}
}
