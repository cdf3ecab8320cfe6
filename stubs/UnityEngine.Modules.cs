// Stand-in for the Unity engine's modules (UnityEngine, .UI, .Tilemaps, .SceneManagement, .Audio,
// .EventSystems): 2D physics queries over box colliders, renderers that draw nothing, audio that
// plays silently for its clip's length, scene loading through the host's builder, JsonUtility.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public class SerializeField : Attribute { }
	public class TextAreaAttribute : Attribute { }
	public class ExecuteInEditMode : Attribute { }

	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	public abstract class Collider2D : Behaviour
	{
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		/// <summary>The size of a 16-unit tile, as fitted to the placeholder sprites.</summary>
		public Vector2 size = new Vector2(16, 16);
		public Vector2 offset;

		/// <summary>
		/// Built from position and offset only, so the collider ignores the transform's scale,
		/// unlike Unity, where a BoxCollider2D's bounds grow with the lossy scale.
		/// </summary>
		public override Bounds bounds { get { return new Bounds((Vector2)transform.position + offset, size); } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> Colliders() { return Engine.Find<Collider2D>().Where(c => c.enabled); }

		static Vector2 Closest(Bounds b, Vector2 p)
		{
			return new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
		}

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPointAll(point).FirstOrDefault(); }

		public static Collider2D[] OverlapPointAll(Vector2 point) { return Colliders().Where(c => Closest(c.bounds, point) == point).ToArray(); }

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return Colliders().Where(c => (Closest(c.bounds, point) - point).sqrMagnitude <= radius * radius).ToArray();
		}

		/// <summary>Axis-aligned; the angle is not applied.</summary>
		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
		{
			Bounds box = new Bounds(point, size);
			return Colliders().Where(c => c.bounds.min.x < box.max.x && box.min.x < c.bounds.max.x && c.bounds.min.y < box.max.y && box.min.y < c.bounds.max.y).ToArray();
		}

		/// <summary>Hits sorted by distance; a collider holding the origin is hit at distance 0.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			direction = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders())
			{
				Bounds b = c.bounds;
				float near = 0, far = distance;
				bool hit = true;
				for (int axis = 0; axis < 2 && hit; axis++)
				{
					float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
					float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
					if (Math.Abs(d) < 1e-6f)
					{
						hit = o >= lo && o <= hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					hit = near <= far;
				}
				if (hit)
					hits.Add(new RaycastHit2D { collider = c, distance = near });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public class Sprite : Object
	{
		public Bounds bounds;

		public Sprite(string name, float width = 16, float height = 16)
		{
			this.name = name;
			bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
		}
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SpriteDrawMode { Simple, Sliced, Tiled }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public bool flipX;
		public Color color = Color.white;
		public SpriteDrawMode drawMode;
		public Vector2 size;

		public Bounds bounds
		{
			get
			{
				Vector3 s = sprite == null ? Vector3.zero : sprite.bounds.size;
				Vector3 scale = transform.localScale;
				return new Bounds(transform.position, new Vector3(s.x * scale.x, s.y * scale.y, 0));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float aspect = 16f / 9f;
		public float orthographicSize = 90;
		public float nearClipPlane = 0.3f;

		/// <summary>
		/// Returns the first enabled camera found, unlike Unity, which returns the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.Find<Camera>().FirstOrDefault(c => c.enabled); } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, unlike Unity, where Screen gives the size of the actual
		/// window or display.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Cursor
	{
		public static bool visible { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>Writes to the console's error stream, apart from what the screen shows.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, Switch }

	public static class Application
	{
		/// <summary>
		/// Always true here, unlike Unity, where it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>Sends OnApplicationQuit to every script; the host ends when it sees Engine.QuitRequested.</summary>
		public static void Quit() { Engine.Quit(); }
	}

	/// <summary>Public fields through System.Text.Json, as JsonUtility serializes them.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// System.Text.Json also writes public properties and skips private fields marked
		/// SerializeField, unlike Unity's JsonUtility, which serializes those private fields and no
		/// properties.
		/// </summary>
		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), s_Options); }
		public static object FromJson(string json, Type type) { return JsonSerializer.Deserialize(json, type, s_Options); }
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		bool m_Playing, m_Paused;
		float m_Start, m_PausedAt;

		/// <summary>False once the clip's length has passed without loop, and while paused.</summary>
		public bool isPlaying { get { return m_Playing && !m_Paused && clip != null && (loop || Time.time - m_Start < clip.length); } }

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
			m_Start = Time.time;
		}

		public void Stop() { m_Playing = false; }

		public void Pause()
		{
			if (isPlaying)
			{
				m_Paused = true;
				m_PausedAt = Time.time - m_Start;
			}
		}

		public void UnPause()
		{
			if (m_Paused)
			{
				m_Paused = false;
				m_Start = Time.time - m_PausedAt;
			}
		}
	}

	public class Grid : Behaviour
	{
		public Vector3 cellSize = new Vector3(16, 16, 0);

		public Vector3 CellToWorld(Vector3Int cell)
		{
			return transform.position + new Vector3(cell.x * cellSize.x, cell.y * cellSize.y, cell.z * cellSize.z);
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		/// <summary>The scene is replaced at the end of the frame.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			Engine.RequestLoad(sceneBuildIndex);
			return new AsyncOperation();
		}

		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.ActiveScene }; }
	}
}

namespace UnityEngine.Tilemaps
{
	public class TileBase : ScriptableObject
	{
	}

	public class Tile : TileBase
	{
		public Tile(string name) { this.name = name; }
	}

	public class Tilemap : Behaviour
	{
		readonly Dictionary<Tuple<int, int, int>, TileBase> m_Tiles = new Dictionary<Tuple<int, int, int>, TileBase>();
		public Vector3Int origin;
		public Vector3Int size;

		Grid layoutGrid { get { return transform.parent.GetComponent<Grid>(); } }

		public TileBase GetTile(Vector3Int position)
		{
			return m_Tiles.TryGetValue(Tuple.Create(position.x, position.y, position.z), out TileBase tile) ? tile : null;
		}

		/// <summary>The bounds grow to hold the cell.</summary>
		public void SetTile(Vector3Int position, TileBase tile)
		{
			m_Tiles[Tuple.Create(position.x, position.y, position.z)] = tile;
			int minX = Math.Min(origin.x, position.x), minY = Math.Min(origin.y, position.y);
			int maxX = Math.Max(origin.x + size.x, position.x + 1), maxY = Math.Max(origin.y + size.y, position.y + 1);
			origin = new Vector3Int(minX, minY, 0);
			size = new Vector3Int(maxX - minX, maxY - minY, 1);
		}

		public Vector3Int WorldToCell(Vector3 world)
		{
			Vector3 local = world - layoutGrid.transform.position;
			return new Vector3Int((int)Math.Floor(local.x / layoutGrid.cellSize.x), (int)Math.Floor(local.y / layoutGrid.cellSize.y), 0);
		}

		public Vector3 GetCellCenterWorld(Vector3Int cell) { return layoutGrid.CellToWorld(cell) + layoutGrid.cellSize * 0.5f; }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : EventSystems.UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		float m_FillAmount = 1;
		public Sprite sprite;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}
}
