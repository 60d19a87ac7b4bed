// Stand-in for Unity's asset types and loaders: TextAsset, Texture/Texture2D, AudioClip, Shader,
// Material, AssetBundle (the stand-in format: a zip archive of named assets, the first entry the
// main asset; kinds by extension), AssetBundleManifest, AssetBundleCreateRequest and Resources
// (files under Application.dataPath/Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes => (byte[])data.Clone();
		public string text => Assets.Text(data);
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { w = width; h = height; }
		/// <summary>Takes the size from a PNG header; other data gives Unity's 8x8 placeholder and false.</summary>
		internal bool LoadImage(byte[] data)
		{
			// Only the PNG header is read, for the size, so JPG data gives false and the 8x8
			// placeholder. Unity's LoadImage decodes both PNG and JPG.
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = Assets.BigEndian(data, 16); h = Assets.BigEndian(data, 20);
				return true;
			}
			w = h = 8;
			return false;
		}
	}

	public class AudioClip : Object
	{
		public delegate void PCMReaderCallback(float[] data);
		public delegate void PCMSetPositionCallback(int position);
		int sampleCount, rate = 44100, chans = 1;
		public float length => rate > 0 ? (float)sampleCount / rate : 0;

		/// <summary>Reads the length from a RIFF/WAVE header (fmt and data chunks).</summary>
		internal static AudioClip FromWav(string name, byte[] d)
		{
			var clip = new AudioClip { name = name };
			int bits = 16;
			for (int p = 12; p + 8 <= d.Length;)
			{
				string id = Encoding.ASCII.GetString(d, p, 4);
				int size = BitConverter.ToInt32(d, p + 4);
				if (id == "fmt " && p + 24 <= d.Length) { clip.chans = BitConverter.ToInt16(d, p + 10); clip.rate = BitConverter.ToInt32(d, p + 12); bits = BitConverter.ToInt16(d, p + 22); }
				if (id == "data") { clip.sampleCount = Math.Max(0, Math.Min(size, d.Length - p - 8)) / Math.Max(1, clip.chans * bits / 8); break; }
				p += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public sealed class Shader : Object
	{
		internal static readonly List<Shader> loaded = new List<Shader>();
		internal Shader(string name) { this.name = name; loaded.Add(this); }
		/// <summary>A loaded shader with this name (declared name of a bundle's .shader entry), or null.</summary>
		public static Shader Find(string name) { loaded.RemoveAll(s => !s); return loaded.FindLast(s => s.name == name); }
	}

	public class Material : Object
	{
		Shader m_shader;
		int m_queue = -1;
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { m_shader = shader; name = shader != null ? shader.name : ""; }
		/// <summary>
		/// This copy constructor is internal in this stub, while Unity's Material(Material) is
		/// public.
		/// </summary>
		internal Material(Material source) { m_shader = source.m_shader; m_queue = source.m_queue; name = source.name; props = new Dictionary<string, object>(source.props); mainTextureOffset = source.mainTextureOffset; }
		/// <summary>Setting the shader resets the queue to the shader's own (every stand-in shader has Unity's default, 2000).</summary>
		public Shader shader { get => m_shader; set { m_shader = value; m_queue = -1; } }
		public int renderQueue { get => m_queue >= 0 ? m_queue : 2000; set => m_queue = value; }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get; set; }
		public void SetTexture(string name, Texture value) => props[name] = value;
		public Texture GetTexture(string name) => props.TryGetValue(name, out object v) ? v as Texture : null;
		public void SetVector(string name, Vector4 value) => props[name] = value;
		public Vector4 GetVector(string name) => props.TryGetValue(name, out object v) && v is Vector4 f ? f : default(Vector4);
	}

	public sealed class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();
		/// <summary>
		/// Internal in this stub, while Unity's AssetBundleManifest.GetDirectDependencies is
		/// public.
		/// </summary>
		internal string[] GetDirectDependencies(string assetBundleName) => deps.TryGetValue(assetBundleName, out string[] d) ? (string[])d.Clone() : new string[0];
		/// <summary>Every dependency, direct and indirect, each once.</summary>
		public string[] GetAllDependencies(string assetBundleName)
		{
			var all = new List<string>();
			var todo = new Stack<string>(GetDirectDependencies(assetBundleName).Reverse());
			while (todo.Count > 0)
			{
				string d = todo.Pop();
				if (d == assetBundleName || all.Contains(d)) continue;
				all.Add(d);
				foreach (string x in GetDirectDependencies(d).Reverse()) todo.Push(x);
			}
			return all.ToArray();
		}
	}

	public class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		AssetBundle() { }
		/// <summary>
		/// Always false in this stub. In Unity it is true for bundles built from scenes.
		/// </summary>
		public bool isStreamedSceneAssetBundle => false;

		/// <summary>The bundle in a zip archive, or null when the data is missing or not a zip.</summary>
		internal static AssetBundle FromBytes(string name, byte[] data)
		{
			if (data == null || data.Length < 4 || data[0] != 'P' || data[1] != 'K') return null;
			try
			{
				var bundle = new AssetBundle { name = name };
				using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (var s = e.Open()) using (var m = new MemoryStream()) { s.CopyTo(m); bundle.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, m.ToArray())); }
					}
				return bundle;
			}
			catch (InvalidDataException) { return null; }
		}

		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? FromBytes(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)) : null;
		/// <summary>
		/// The bundle is loaded synchronously before the request is made, so the request already
		/// holds its result. Unity loads it over later frames.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

		/// <summary>An asset is named by its entry path or file name, with or without extension, ignoring case.</summary>
		static bool Matches(string entry, string name)
		{
			if (name == null) return false;
			string file = Path.GetFileName(entry);
			return new[] { entry, file, Path.GetFileNameWithoutExtension(file), Path.ChangeExtension(entry, null) }.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
		}

		Object Asset(int i)
		{
			if (cache.TryGetValue(entries[i].Key, out Object o)) return o;
			return cache[entries[i].Key] = Assets.Make(entries[i].Key, entries[i].Value);
		}

		static Object As(Object o, Type type)
		{
			if (o == null) return null;
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		internal Object LoadAsset(string name, Type type)
		{
			if (destroyed) return null;
			for (int i = 0; i < entries.Count; i++)
				if (Matches(entries[i].Key, name)) { Object o = As(Asset(i), type); if (o != null) return o; }
			return null;
		}

		public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
		public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
		internal Object[] LoadAllAssets(Type type)
		{
			if (destroyed) return new Object[0];
			var list = new List<Object>();
			for (int i = 0; i < entries.Count; i++) { Object o = As(Asset(i), type); if (o != null) list.Add(o); }
			return list.ToArray();
		}

		/// <summary>Frees the bundle; with true also destroys the assets loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in cache.Values) if (o) Engine.DestroyNow(o);
			cache.Clear();
			entries.Clear();
			destroyed = true;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; }
	}

	/// <summary>Assets under Application.dataPath/Resources, found by path without extension.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		internal static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Engine.DataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
				if (!loaded.TryGetValue(file, out Object o) || !o) loaded[file] = o = Assets.Make(Path.GetFileName(file), File.ReadAllBytes(file));
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			}
			return null;
		}
		/// <summary>
		/// The body is empty, so the asset stays loaded and cached. Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets()
		{
			// Only cache entries whose objects were destroyed are dropped, and then a garbage
			// collection is forced. Unity unloads every asset that nothing references.
			foreach (var key in loaded.Where(p => !p.Value).Select(p => p.Key).ToList()) loaded.Remove(key);
			GC.Collect();
			return new AsyncOperation();
		}
	}

	/// <summary>The asset kinds of the stand-in formats, by extension.</summary>
	static class Assets
	{
		internal static int BigEndian(byte[] d, int p) => d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3];

		internal static string Text(byte[] d)
		{
			int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(d, skip, d.Length - skip);
		}

		internal static Object Make(string entry, byte[] data)
		{
			string name = Path.GetFileNameWithoutExtension(entry), ext = Path.GetExtension(entry).ToLowerInvariant();
			if (name == "AssetBundleManifest" && ext != ".bytes" && ext != ".txt")
			{
				var m = new AssetBundleManifest { name = name };
				foreach (string line in Text(data).Split('\n'))
				{
					int i = line.IndexOf(':');
					if (i <= 0) continue;
					m.deps[line.Substring(0, i).Trim()] = line.Substring(i + 1).Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				}
				return m;
			}
			switch (ext)
			{
				case ".png": { var t = new Texture2D(0, 0) { name = name }; t.LoadImage(data); return t; }
				case ".wav": return AudioClip.FromWav(name, data);
				case ".shader":
					{
						// The declared name (Shader "A/B") of ShaderLab text.
						Match n = Regex.Match(Text(data), "Shader\\s*\"([^\"]+)\"");
						return new Shader(n.Success ? n.Groups[1].Value : name);
					}
				case ".prefab": return Prefab(name, Text(data));
				default: return new TextAsset(data) { name = name };
			}
		}

		/// <summary>A prefab from lines `path Component Component…`, the first line the root.</summary>
		static GameObject Prefab(string name, string text)
		{
			GameObject root = null;
			foreach (string raw in text.Split('\n'))
			{
				string[] parts = raw.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 0) continue;
				GameObject go;
				if (root == null) { go = root = GameObject.Asset(parts[0].Split('/').Last()); }
				else
				{
					string[] path = parts[0].Split('/');
					Transform t = root.transform;
					for (int i = path[0] == root.name && path.Length > 1 ? 1 : 0; i < path.Length; i++)
					{
						Transform c = t.Find(path[i]);
						if (c == null) { c = GameObject.Asset(path[i]).transform; c.SetParent(t, false); }
						t = c;
					}
					go = t.gameObject;
				}
				for (int i = 1; i < parts.Length; i++)
				{
					Type type = ComponentType(parts[i]);
					if (type == null) { Debug.LogWarning("prefab " + name + ": unknown component " + parts[i]); continue; }
					go.AddComponent(type);
				}
			}
			return root;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type ComponentType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				found = all.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
				if (found != null) break;
			}
			return types[name] = found;
		}
	}
}
