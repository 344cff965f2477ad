// Stand-in for the Unity engine's Resources and its assets. Text files under content/Resources become TextAssets,
// prefabs come from the content builders (Engine.AssetBuilder); art and sound are blank placeholders that carry
// the asked name (an empty Texture2D, a silent AudioClip, a plain Material).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".fnt" };

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.Name;
			Object asset;
			if (cache.TryGetValue(key, out asset) && asset != null)
				return asset;
			asset = Find(path, systemTypeInstance);
			if (asset != null)
				cache[key] = asset;
			return asset;
		}

		static Object Find(string path, Type type)
		{
			if (Engine.AssetBuilder != null)
			{
				Object built = Engine.BuildAsset(() => Engine.AssetBuilder(path));
				if (built != null && type.IsInstanceOfType(built))
					return built;
				if (built is GameObject && typeof(Component).IsAssignableFrom(type))
					return ((GameObject)built).GetComponent(type);
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(Engine.ResourcesPath, path + ext);
					if (File.Exists(file))
						return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			return Placeholder(path, type);
		}

		// Art and sound are not here: a blank asset with the asked name stands in for them.
		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Texture2D) || type == typeof(Texture))
				return new Texture2D(1, 1) { name = name };
			if (type == typeof(AudioClip))
				return new AudioClip { name = name };
			if (type == typeof(Material))
				return new Material((Shader)null) { name = name };
			if (type == typeof(Object))
			{
				string lower = path.ToLowerInvariant();
				if (lower.Contains("sfx") || lower.Contains("mus_") || lower.Contains("/music/"))
					return new AudioClip { name = name };
				if (lower.Contains("material"))
					return new Material((Shader)null) { name = name };
				if (lower.Contains("texture") || lower.Contains("icon") || lower.Contains("art"))
					return new Texture2D(1, 1) { name = name };
			}
			return null;
		}

		/// <summary>
		/// Does nothing here, and the asset stays in the cache, while Unity frees the asset's
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		/// <summary>
		/// Finishes at once and frees nothing, not even the cache. Unity's version runs over later
		/// frames and unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The size is dropped. Unity would create a texture of that width and height, while this
		/// one holds no pixels.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
			foreach (KeyValuePair<string, Texture> t in source.textures) textures[t.Key] = t.Value;
			foreach (KeyValuePair<string, Vector2> o in source.offsets) offsets[o.Key] = o.Value;
			foreach (KeyValuePair<string, float> f in source.floats) floats[f.Key] = f.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string property, Color c) { colors[property] = c; }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
		public void SetTextureOffset(string property, Vector2 o) { offsets[property] = o; }
		public Vector2 GetTextureOffset(string property) { Vector2 o; return offsets.TryGetValue(property, out o) ? o : Vector2.zero; }
	}

	/// <summary>Sound is not played here: a clip keeps its name and lasts one second.</summary>
	public class AudioClip : Object
	{
		public float length = 1f;
		public int frequency = 44100;
		public int samples { get { return (int)(length * frequency); } }
	}
}
