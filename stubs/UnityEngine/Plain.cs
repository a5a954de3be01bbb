// Plain stand-in of the Unity engine (Unity is not rebuilt): rendering, audio, particles,
// physics bodies and the Android classes are plain fields that do nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, D = 100, S = 115, W = 119, Z = 122, UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightControl = 305, LeftControl = 306 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }

	public struct RaycastHit { }

	public static class Physics
	{
		/// <summary>What blocks a line; the host may set it. Nothing blocks by default.</summary>
		public static Func<Vector3, Vector3, int, RaycastHit?> linecast;
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			RaycastHit? hit = linecast?.Invoke(start, end, layerMask);
			hitInfo = hit ?? default(RaycastHit);
			return hit.HasValue;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader in this stub, unlike Unity, which returns null when no
		/// shader of that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// The result is always an empty array here, unlike Unity, which returns the encoded PNG
		/// bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}
	public class Material : Object
	{
		public Shader shader;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public Material() { }
		public void SetTexture(string propertyName, Texture texture) { }
		public void SetFloat(string propertyName, float value) { }
		public void SetColor(string propertyName, Color value) { }
		public void SetVector(string propertyName, Vector4 value) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public class Camera : Behaviour
	{
		public bool layerCullSpherical;
		public float[] layerCullDistances = new float[32];
		public static Camera main
		{
			get
			{
				// When no MainCamera-tagged object is found, this stub creates one, unlike Unity,
				// which returns null.
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				if (go == null) { go = new GameObject("Main Camera") { tag = "MainCamera" }; }
				return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
			}
		}
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { return isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Clear() { }
		/// <summary>
		/// The result is always false here, unlike Unity, which returns true while the system is
		/// still emitting or has live particles.
		/// </summary>
		public bool IsAlive() { return false; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;
		public CollisionDetectionMode collisionDetectionMode;
		public void AddForce(Vector3 force) { }
	}

	public struct Bounds
	{
		public Vector3 size;
	}
	public class Collider : Component
	{
		public Bounds bounds;
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
	public class MeshCollider : Collider { }

	public static class QualitySettings
	{
		static int level = 3;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject root) { }
		public static void Combine(GameObject[] objects, GameObject root) { }
	}
	public static class RenderSettings { public static Material skybox; }
	public class LightProbes : Object { }
	public class LightmapData { public Texture2D lightmapFar; }
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightProbes lightProbes;
	}
}
