// Engine stand-in (plain): rendering, physics, audio, particle and text types. Nothing draws, plays or
// simulates: they hold what is set on them; the ray and bounds maths of colliders and cameras are real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Color[], byte[]> pixelSources = new System.Runtime.CompilerServices.ConditionalWeakTable<Color[], byte[]>();
		byte[] data = new byte[0];
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		/// <summary>Pixels are not decoded: the array carries the image's bytes to SetPixels, so a copy keeps them.</summary>
		public Color[] GetPixels() { var pixels = new Color[width * height]; pixelSources.Add(pixels, data); return pixels; }
		/// <summary>
		/// Unity writes the given block of colours into the texture. Here x, y, the block size and
		/// the colour values are all ignored. The texture only takes back bytes when the array came
		/// from GetPixels on some texture, and otherwise nothing changes.
		/// </summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { byte[] source; if (pixelSources.TryGetValue(colors, out source)) data = source; }
		/// <summary>Keeps the bytes; reads the size from a PNG header.</summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes ?? new byte[0];
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			// Any non-empty data counts as loaded here, even data that is not an image. Unity
			// returns false for data it cannot decode.
			return data.Length > 0;
		}
		/// <summary>
		/// The stored bytes come back unchanged, with no encoding, so bytes loaded from another
		/// format are not turned into PNG as Unity's method would.
		/// </summary>
		public byte[] EncodeToPNG() { return data; }
		public void Apply() { }
		/// <summary>
		/// Apply and ReadPixels do nothing, whereas Unity uploads pixels and copies them from the
		/// screen.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		/// <summary>
		/// The pivot is ignored.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// A new shader is returned for any name, so this never gives null for an unknown shader as
		/// Unity does.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue = 2000;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Only the shader, colour, main texture and render queue are copied. Named properties and
		/// the texture offset and scale start fresh, unlike Unity's copy of the whole material.
		/// </summary>
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; }
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; properties[n] = c; }
		public Color GetColor(string n) { object v; return n == "_Color" ? color : properties.TryGetValue(n, out v) ? (Color)v : Color.clear; }
		public void SetFloat(string n, float f) { properties[n] = f; }
		public float GetFloat(string n) { object v; return properties.TryGetValue(n, out v) ? (float)v : 0f; }
		public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; properties[n] = t; }
	}

	public class Renderer : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		Material ownMaterial;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		public Material material { get { if (ownMaterial == null) ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); return ownMaterial; } set { ownMaterial = value; sharedMaterial = value; } }
		/// <summary>
		/// The array always holds just the one material, and the setter keeps only the first
		/// element. Unity gives and sets every material slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		public bool isVisible { get { return isEnabled && gameObject.activeInHierarchy; } }
		/// <summary>The world bounds: a unit box at the object's position, scaled by its world scale.</summary>
		public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; public Color[] colors = new Color[0]; public Bounds bounds; }
	public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

	public class Font : Object { public Material material; }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public class TextMesh : Component { public string text = ""; public Color color = Color.white; public int fontSize; public float characterSize = 1f; public TextAnchor anchor; public Font font; }

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>The world bounds of the collider's shape.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>The shape as a box: its centre and half edges in world space (the bounds, for shapes that are not boxes).</summary>
		internal virtual Vector3[] Box() { Bounds b = bounds; return new[] { b.center, new Vector3(b.extents.x, 0, 0), new Vector3(0, b.extents.y, 0), new Vector3(0, 0, b.extents.z) }; }
		/// <summary>Real ray test against the collider's world bounds.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!isEnabled || !gameObject.activeInHierarchy || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			// The hit is tested against the axis-aligned bounds even for spheres, and the normal
			// is the reversed ray direction rather than the surface normal Unity reports.
			hitInfo.distance = d; hitInfo.point = ray.GetPoint(d); hitInfo.collider = this; hitInfo.normal = -ray.direction;
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		internal override Vector3[] Box()
		{
			return new[] { transform.TransformPoint(center), transform.TransformVector(new Vector3(size.x / 2, 0, 0)), transform.TransformVector(new Vector3(0, size.y / 2, 0)), transform.TransformVector(new Vector3(0, 0, size.z / 2)) };
		}
		public override Bounds bounds
		{
			get
			{
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds { get { Vector3 s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f); } }
	}
	public class MeshCollider : Collider { public Mesh sharedMesh; }
	/// <summary>
	/// Here BoxCollider2D derives from the 3D Collider, so 3D raycasts and triggers see it, and its
	/// bounds are a single point.
	/// </summary>
	public class BoxCollider2D : Collider { public Vector2 size = Vector2.one, offset; }
	public class CharacterController : Collider { }

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public float mass = 1f, drag, angularDrag;
		public RigidbodyConstraints constraints;
		public void AddForce(Vector3 f) { velocity += f / mass * Time.fixedDeltaTime; }
		/// <summary>
		/// The mode is ignored, so every mode adds force over one fixed step. In Unity, Impulse and
		/// VelocityChange apply the force at once.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode) { AddForce(f); }
		/// <summary>
		/// The position and rotation change at once, not at the next physics step as in Unity.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
	}

	public struct LayerMask
	{
		public int value;
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// An unknown name is added as a new layer and its index returned, whereas Unity returns
		/// -1.
		/// </summary>
		public static int NameToLayer(string layerName) { int i = names.IndexOf(layerName); if (i < 0) { names.Add(layerName); i = names.Count - 1; } return i; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) m |= 1 << NameToLayer(n); return m; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		/// <summary>Real ray test against every active collider in the scene.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit h;
				// With the default mask of -1, colliders on the Ignore Raycast layer are hit too,
				// unlike Unity's default mask. RaycastAll below checks no layers at all.
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out h, maxDistance)) continue;
				if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
			}
			return found;
		}
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>The physics step's trigger contacts: a trigger and another collider that overlap, one of them on a
		/// Rigidbody (its own or a parent's), not both on the same one. Both objects are sent OnTriggerEnter, then
		/// OnTriggerStay each step, and OnTriggerExit when they part.</summary>
		internal static void Step()
		{
			var all = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) all.Add(c);
			// Only a pair with a script that takes the messages is looked at.
			List<Collider> heard = all.FindAll(c => c.GetComponents<MonoBehaviour>().Any(Listens));
			if (heard.Count == 0 && touching.Count == 0) return;
			var boxes = new Dictionary<Collider, Vector3[]>();
			Func<Collider, Vector3[]> box = c => { Vector3[] b; if (!boxes.TryGetValue(c, out b)) boxes[c] = b = c.Box(); return b; };
			Dictionary<Collider, Rigidbody> body = all.ToDictionary(c => c, c => c.attachedRigidbody);
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in heard)
				foreach (Collider b in all)
				{
					if (a == b || !a.isTrigger && !b.isTrigger || now.Contains(new KeyValuePair<Collider, Collider>(b, a))) continue;
					if (body[a] == body[b] || !Overlap(box(a), box(b))) continue;
					now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (var p in touching) if (!now.Contains(p)) Contact(p, "OnTriggerExit");
			foreach (var p in now) Contact(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			touching = now;
		}

		static readonly Dictionary<Type, bool> listens = new Dictionary<Type, bool>();
		static bool Listens(MonoBehaviour m)
		{
			bool l;
			if (!listens.TryGetValue(m.GetType(), out l))
				listens[m.GetType()] = l = Host.HasMethod(m, "OnTriggerEnter") || Host.HasMethod(m, "OnTriggerStay") || Host.HasMethod(m, "OnTriggerExit");
			return l;
		}

		static void Contact(KeyValuePair<Collider, Collider> p, string message)
		{
			if (!p.Key.destroyed && !p.Value.destroyed && p.Key.gameObject.activeInHierarchy) p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
			if (!p.Key.destroyed && !p.Value.destroyed && p.Value.gameObject.activeInHierarchy) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
		}

		// Two boxes {centre, half edges} overlap unless one of the 15 separating axes parts them.
		static bool Overlap(Vector3[] a, Vector3[] b)
		{
			Vector3 d = b[0] - a[0];
			var axes = new List<Vector3> { a[1], a[2], a[3], b[1], b[2], b[3] };
			for (int i = 1; i <= 3; i++) for (int j = 1; j <= 3; j++) axes.Add(Vector3.Cross(a[i], b[j]));
			foreach (Vector3 l in axes)
			{
				if (l.sqrMagnitude < 1e-12f) continue;
				float ra = 0, rb = 0;
				for (int i = 1; i <= 3; i++) { ra += Mathf.Abs(Vector3.Dot(a[i], l)); rb += Mathf.Abs(Vector3.Dot(b[i], l)); }
				if (Mathf.Abs(Vector3.Dot(d, l)) > ra + rb) return false;
			}
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) { RaycastHit h; if (c.Raycast(ray, out h, maxDistance)) hits.Add(h); }
			return hits.ToArray();
		}
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, aspectOverride;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>
		/// With no active object tagged MainCamera, this falls back to any camera, where Unity
		/// returns null.
		/// </summary>
		public static Camera main { get { GameObject g = GameObject.FindWithTag("MainCamera"); return g != null ? g.GetComponent<Camera>() : FindObjectOfType<Camera>(); } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		public float aspect { get { return aspectOverride > 0f ? aspectOverride : (float)Screen.width / Screen.height; } set { aspectOverride = value; } }
		/// <summary>
		/// The camera rect is ignored here and in the screen conversions below, so every camera
		/// covers the full screen.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>A ray from the camera through a screen point (pixels), perspective or orthographic.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			if (orthographic)
			{
				Vector3 origin = transform.TransformPoint(Vector3.zero) + transform.right * nx * orthographicSize * aspect + transform.up * ny * orthographicSize;
				return new Ray(origin + transform.forward * nearClipPlane, transform.forward);
			}
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 dir = transform.forward + transform.right * nx * t * aspect + transform.up * ny * t;
			return new Ray(transform.position, dir);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Ray r = ScreenPointToRay(p);
			if (orthographic) return r.origin - transform.forward * nearClipPlane + transform.forward * p.z;
			return transform.position + r.direction * (p.z / Vector3.Dot(r.direction, transform.forward));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float hx, hy;
			if (orthographic) { hx = orthographicSize * aspect; hy = orthographicSize; }
			else { float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); hy = t * l.z; hx = hy * aspect; }
			return new Vector3((l.x / hx + 1f) * 0.5f * Screen.width, (l.y / hy + 1f) * 0.5f * Screen.height, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public void Render() { }
	}

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, mute, playOnAwake = true;
		bool playingNow;
		/// <summary>The clips started, in order (a record of what was played).</summary>
		public readonly List<AudioClip> Played = new List<AudioClip>();
		/// <summary>
		/// Since no time passes, isPlaying stays true after Play until Stop or Pause, even for a
		/// clip that does not loop.
		/// </summary>
		public bool isPlaying { get { return playingNow; } }
		public void Play() { playingNow = clip != null; if (clip != null) Played.Add(clip); }
		/// <summary>
		/// The delay is ignored here and in PlayDelayed, so playback starts at once.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		public void Stop() { playingNow = false; }
		public void Pause() { playingNow = false; }
	}
	public class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

	public class ParticleSystem : Component
	{
		bool playingNow;
		public bool isPlaying { get { return playingNow; } }
		public bool loop;
		public float startDelay, duration = 5f;
		public int maxParticles = 1000;
		/// <summary>
		/// Playback starts at once, ignoring startDelay.
		/// </summary>
		public void Play() { playingNow = true; }
		public void Play(bool withChildren) { playingNow = true; }
		public void Stop() { playingNow = false; }
		public void Stop(bool withChildren) { playingNow = false; }
		public void Pause() { playingNow = false; }
		public void Clear() { }
		public void Simulate(float t) { }
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		string current;
		public bool isPlaying { get { return current != null; } }
		public bool Play() { current = clip != null ? clip.name : ""; return true; }
		public bool Play(string animationName) { current = animationName; return true; }
		public void Stop() { current = null; }
		public bool IsPlaying(string animationName) { return current == animationName; }
		/// <summary>
		/// No animation states are enumerated, unlike Unity's Animation.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
	}
	public class AnimationClip : Object { public float length; }
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetTrigger(string n) { parameters[n] = true; }
		public void SetBool(string n, bool v) { parameters[n] = v; }
		public void SetInteger(string n, int v) { parameters[n] = v; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public void Play(string state) { parameters["state"] = state; }
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawSphere(Vector3 c, float r) { }
	}

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; }
	public static class Handheld { public static void Vibrate() { } }
	public static class SystemInfo { public static string deviceUniqueIdentifier = "device-local"; public static string deviceModel = "stand-in"; public static string operatingSystem = "stand-in"; }
}
