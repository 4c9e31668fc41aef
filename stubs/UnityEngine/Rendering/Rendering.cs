// Stand-in for the Unity engine: the rendering side, which draws nothing here. Renderers, lights and
// cameras keep the state the scripts set; art (meshes, materials, textures, sprites) is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object { }

	public class Shader : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>A unit box around the object, scaled with it: there is no mesh to measure.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);
		Matrix4x4? customProjection;

		public float aspect { get { return Screen.width * rect.width / Mathf.Max(1f, Screen.height * rect.height); } }

		public Matrix4x4 projectionMatrix
		{
			get { return customProjection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
			set { customProjection = value; }
		}

		public void ResetProjectionMatrix() { customProjection = null; }

		/// <summary>World to camera space, looking down -z as OpenGL does.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip[2, 2] = -1f;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
	}

	/// <summary>The old screen-space GUI elements.</summary>
	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class GUIText : GUIElement
	{
		string content = "";
		public Color color = Color.white;
		public Vector2 pixelOffset;
		public int fontSize;

		public string text
		{
			get { return content; }
			set { content = value ?? ""; }
		}
	}
}
