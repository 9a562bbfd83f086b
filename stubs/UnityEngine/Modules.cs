// Stand-in for the Unity engine, which is not rebuilt here: rendering, physics, camera, input, GUI and files,
// with only the members that the game and its start call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Material
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component clone() { Renderer copy = (Renderer)base.clone(); copy.material = new Material { color = material.color }; return copy; }
	}

	public class Projector : Behaviour
	{
		public Material material = new Material();
		public float orthographicSize;

		internal override Component clone() { Projector copy = (Projector)base.clone(); copy.material = new Material { color = material.color }; return copy; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission;
	}

	public class GUISkin
	{
	}

	// A box of the given size around its object's position.
	public class Collider : Behaviour
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public enum RigidbodyConstraints { None }

	public class Rigidbody : Component
	{
		/// <summary>
		/// Starts false, unlike Unity, where useGravity starts true, and nothing in this stub ever
		/// moves a body.
		/// </summary>
		public bool useGravity;
		public RigidbodyConstraints constraints;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 point;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		static List<Collider> colliders() { return Engine.all().OfType<Collider>().Where(c => c.enabled).ToList(); }

		// The nearest enabled collider that the ray meets.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider c in colliders())
			{
				Vector3 low = c.transform.position - c.size * 0.5f, high = c.transform.position + c.size * 0.5f;
				// Because enter starts at 0, a ray that starts inside a box hits it at distance 0,
				// unlike Unity, whose raycasts skip colliders that contain the ray's origin.
				float enter = 0, leave = float.MaxValue;
				if (slab(ray.origin.x, ray.direction.x, low.x, high.x, ref enter, ref leave) && slab(ray.origin.y, ray.direction.y, low.y, high.y, ref enter, ref leave)
					&& slab(ray.origin.z, ray.direction.z, low.z, high.z, ref enter, ref leave) && enter < nearest)
				{
					nearest = enter;
					hit.transform = c.transform;
					hit.point = ray.origin + ray.direction * enter;
				}
			}
			return hit.transform != null;
		}

		static bool slab(float origin, float direction, float low, float high, ref float enter, ref float leave)
		{
			if (direction == 0)
				return origin >= low && origin <= high;
			float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
			enter = Math.Max(enter, Math.Min(t1, t2));
			leave = Math.Min(leave, Math.Max(t1, t2));
			return enter <= leave;
		}

		// OnCollisionEnter on both objects of each pair that begins to touch.
		internal static void step()
		{
			List<Collider> all = colliders();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Vector3 d = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
					if ((a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && Math.Abs(d.x) < reach.x && Math.Abs(d.y) <= reach.y && Math.Abs(d.z) < reach.z)
					{
						touching.Add((a, b));
						// Only OnCollisionEnter is sent here, while Unity also sends
						// OnCollisionStay and OnCollisionExit.
						if (!contacts.Contains((a, b)))
							foreach (var (self, other) in new[] { (a, b), (b, a) })
								foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>())
									m.send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
					}
				}
			contacts = touching;
		}
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	// Looks straight down from height 100: a point (x, z) is seen scale pixels a unit from the screen's middle.
	public class Camera
	{
		public static Camera main = new Camera();
		public float scale = 10;

		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(Screen.width / 2 + p.x * scale, Screen.height / 2 + p.z * scale, 100 - p.y); }

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray { origin = new Vector3((s.x - Screen.width / 2) / scale, 100, (s.y - Screen.height / 2) / scale), direction = new Vector3(0, -1, 0) };
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool clicked;

		public static bool GetMouseButtonDown(int button) { return button == 0 && clicked; }

		// The host's click, seen in the next frame.
		public static void Click(Vector3 screenPoint) { mousePosition = screenPoint; clicked = true; }
	}

	// Each call adds what it shows to the frame's screen; the host's press and typing reach the next frame's events.
	public static class GUI
	{
		public static GUISkin skin;
		public static string pressed, typed;
		static string nextName, focused;

		static void show(string text) { if (text != "") Engine.screen.Add(text); }

		public static void Label(Rect position, string text) { show(text); }
		public static void Box(Rect position, string text) { show(text); }

		public static bool Button(Rect position, string text)
		{
			show("[" + text + "]");
			return text == pressed || Input.clicked && position.Contains(new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0));
		}

		public static string TextField(Rect position, string text)
		{
			if (nextName == focused)
				text += typed;
			nextName = null;
			show(text + "_");
			return text;
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focused = name; }
	}

	public static class Application
	{
		static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seeschlacht");

		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(folder); return folder; }
			// Unity's persistentDataPath has no setter, but here the folder can be changed, and
			// reading the path creates the folder.
			set { folder = value; }
		}
	}

	public static class JsonUtility
	{
		static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// System.Text.Json also writes public properties, which Unity's JsonUtility leaves out.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}
}
