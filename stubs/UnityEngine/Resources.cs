// Plain stand-ins for Unity's Resources, ScriptableObject and TextAsset, which can't be had
// here. Resources reads the Resources folder beside the program: .json/.txt/.bytes/.xml give a
// TextAsset, a .prefab file a blank placeholder prefab (an empty, inactive GameObject asset), and
// a ScriptableObject type is filled from its .json by Unity's field rules (public fields and
// [SerializeField] ones, enums by name, an Object field by its Resources path). Assets are cached
// per path, so the same object comes back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object { }

	public class TextAsset : Object
	{
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textKinds = { ".json", ".txt", ".bytes", ".xml" };
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>The asset at the path (no extension) that fits the type; null if there is none.</summary>
		public static Object Load(string path, Type type)
		{
			if (hostAssets.TryGetValue(path, out Object given) && type.IsInstanceOfType(given)) return given;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files) {
				Object asset = Read(file, type);
				if (asset != null) return asset;
			}
			return null;
		}
		/// <summary>The file as an asset of the type (cached per file and kind), or null if it does not fit.</summary>
		static Object Read(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string kind = ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject)) ? "prefab"
				: ext == ".json" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? type.FullName
				: textKinds.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)) ? "text" : null;
			if (kind == null) return null;
			if (cache.TryGetValue(file + "|" + kind, out Object hit) && hit) return hit;
			Object asset;
			if (kind == "prefab") {
				GameObject prefab = EngineHost.CreatePrefab(Path.GetFileNameWithoutExtension(file));
				prefab.SetActive(false);
				asset = prefab;
			} else if (kind == "text") {
				asset = new TextAsset(File.ReadAllBytes(file));
			} else {
				asset = (Object)Activator.CreateInstance(type, true);
				JsonConvert.PopulateObject(File.ReadAllText(file), asset, settings);
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return cache[file + "|" + kind] = asset;
		}
		/// <summary>Every asset of the type in the folder and its subfolders, in path order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			var found = new List<T>();
			var paths = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/'))
				.Distinct().OrderBy(p => p, StringComparer.Ordinal);
			foreach (string p in paths)
				if (Load(p, typeof(T)) is T asset) found.Add(asset);
			return found.ToArray();
		}
		/// <summary>For the host: an asset that it builds in code, loaded under that path instead of the file there.</summary>
		public static void HostAdd(string path, Object asset) { hostAssets[path] = asset; }
		static readonly Dictionary<string, Object> hostAssets = new Dictionary<string, Object>();
		internal static void Clear() { cache.Clear(); hostAssets.Clear(); }

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new UnityFields(),
			Converters = { new StringEnumConverter(), new AssetPath() }
		};

		/// <summary>Unity's field rules: public fields and [SerializeField] ones, not [NonSerialized]; no properties.</summary>
		class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				var members = new List<MemberInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized) members.Add(f);
				return members;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		/// <summary>An Object field (a prefab, another asset) is written as its Resources path.</summary>
		class AssetPath : JsonConverter
		{
			public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
			{
				return reader.Value is string path ? Load(path, t) : null;
			}
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}
	}
}
