// Stand-in for UnityEngine.AssetBundle. Bundle file format of the stand-in: a zip archive whose entries are the assets, named by asset path (e.g. "Assets/Resources/Xml/Text/a.txt"; art entries may be empty files, they only mark that the bundle holds the asset); any entry asked as a TextAsset (or a .txt .xml .bytes .csv .json entry asked untyped) is a TextAsset of its bytes; a prefab entry of the project's Resources ("Assets/Resources/X.prefab") is that project prefab, the one the bundle was built from; every other name answers a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		AssetBundle() { }

		// Reads a zip archive; null (with an error logged) when the bytes are not one.
		internal static AssetBundle FromBytes(byte[] data, string bundleName)
		{
			if (data == null || data.Length == 0)
				return null;
			AssetBundle bundle = new AssetBundle();
			bundle.name = bundleName ?? string.Empty;
			try
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/"))
							continue;
						using (Stream s = entry.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							bundle.m_entries[entry.FullName.Replace('\\', '/')] = ms.ToArray();
						}
					}
				}
			}
			catch (InvalidDataException)
			{
				Debug.LogError("The asset bundle '" + bundle.name + "' can't be loaded: it is not a bundle.");
				return null;
			}
			return bundle;
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			if (m_entries == null || name == null)
				return null;
			if (type == null)
				type = typeof(Object);
			string key = type.FullName + ":" + name;
			Object found;
			if (m_loaded.TryGetValue(key, out found) && found != null)
				return found;

			found = null;
			string entry = FindEntry(name, true);
			if (entry != null && (type == typeof(TextAsset) || (type.IsAssignableFrom(typeof(TextAsset)) && IsText(entry))))
				found = new TextAsset(AssetPlaceholder.NameOf(entry), m_entries[entry]);
			const string project = "Assets/Resources/";
			if (found == null && entry != null && entry.StartsWith(project, StringComparison.OrdinalIgnoreCase) && entry.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
				return Resources.Load(entry.Substring(project.Length, entry.Length - project.Length - ".prefab".Length), type);	// not the bundle's to unload
			if (found == null && type == typeof(GameObject) && Path.GetExtension(name).Equals(".fbx", StringComparison.OrdinalIgnoreCase))
				found = Model(AssetPlaceholder.NameOf(name));
			if (found == null)
				found = AssetPlaceholder.Create(type, AssetPlaceholder.NameOf(name));
			if (found != null)
				m_loaded[key] = found;
			return found;
		}

		// A model file as imported: its mesh on the root (a static model's filter and renderer), its skin on a child, its animation (its take the default clip); all blank.
		static GameObject Model(string name)
		{
			GameObject model = GameObject.CreateAsset(name);
			Mesh mesh = new Mesh();
			mesh.name = name;
			model.AddComponent<MeshFilter>().sharedMesh = mesh;
			model.AddComponent<MeshRenderer>();
			model.AddComponent<Animation>();
			GameObject skin = GameObject.CreateAsset(name + "_skin");
			skin.transform.parent = model.transform;
			skin.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
			return model;
		}

		public bool Contains(string name)
		{
			return m_entries != null && name != null && FindEntry(name, false) != null;
		}

		public Object[] LoadAll()
		{
			if (m_entries == null)
				return new Object[0];
			List<Object> all = new List<Object>();
			foreach (string entry in m_entries.Keys)
				all.Add(Load(entry));
			return all.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in m_loaded.Values)
				{
					if (o != null)
						DestroyImmediate(o);
				}
			}
			m_loaded.Clear();
			m_entries = null;
		}

		// The exact entry name, else the entry whose path without extension matches, else (byFileName) the entry whose file name without extension matches.
		string FindEntry(string name, bool byFileName)
		{
			name = name.Replace('\\', '/');
			if (m_entries.ContainsKey(name))
				return name;
			string bare = AssetPlaceholder.NameOf(name);
			string byPath = null, byName = null;
			foreach (string entry in m_entries.Keys)
			{
				string ext = Path.GetExtension(entry);
				if (byPath == null && string.Equals(entry.Substring(0, entry.Length - ext.Length), name, StringComparison.OrdinalIgnoreCase))
					byPath = entry;
				if (byFileName && byName == null && string.Equals(AssetPlaceholder.NameOf(entry), bare, StringComparison.OrdinalIgnoreCase))
					byName = entry;
			}
			return byPath ?? byName;
		}

		static bool IsText(string entry)
		{
			return Array.IndexOf(Resources.TextExtensions, Path.GetExtension(entry).ToLowerInvariant()) >= 0;
		}
	}
}
