// Stand-in for UnityEngine.Resources: text assets are read for real from <repo>/Resources/ (the folder beside Game.csproj), trying .txt .xml .bytes .csv .json; any other asset is a blank placeholder of the asked type (a prefab is a GameObject outside the scene, with no life cycle until instantiated).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".csv", ".json" };

		static string s_root;
		static bool s_rootSearched;
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		Resources() { }

		// The data folder: found by walking up from the program's folder (then the current folder) to the one holding Game.csproj and a Resources folder.
		internal static string DataFolder
		{
			get
			{
				if (!s_rootSearched)
				{
					s_rootSearched = true;
					s_root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
				}
				return s_root;
			}
		}

		static string FindRoot(string start)
		{
			for (DirectoryInfo dir = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")) && Directory.Exists(Path.Combine(dir.FullName, "Resources")))
					return Path.Combine(dir.FullName, "Resources");
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + ":" + path;
			Object found;
			if (s_loaded.TryGetValue(key, out found) && found != null)
				return found;

			found = null;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(DataFolder, path, TextExtensions);
				if (file != null)
					found = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			}
			if (found == null && type == typeof(Object))
			{
				// One asset a path: an untyped load answers the placeholder a typed load of the same path gets.
				type = AssetPlaceholder.TypeOf(path);
				key = type.FullName + ":" + path;
				if (s_loaded.TryGetValue(key, out found) && found != null)
					return found;
			}
			if (found == null)
				found = AssetPlaceholder.Create(type, AssetPlaceholder.NameOf(path));
			if (found != null)
				s_loaded[key] = found;
			return found;
		}

		// As in the editor: a project path such as "Assets/Resources/Xml/a.txt" is looked up under the data folder, extension included.
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			if (assetPath == null)
				return null;
			string path = assetPath.Replace('\\', '/');
			const string prefix = "Assets/Resources/";
			if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				path = path.Substring(prefix.Length);
			string ext = Path.GetExtension(path);
			if (ext.Length > 0 && Array.IndexOf(TextExtensions, ext.ToLowerInvariant()) >= 0)
				path = path.Substring(0, path.Length - ext.Length);
			return Load(path, type);
		}

		// Finds root/path+ext for the first extension that exists, matching names without regard to case.
		internal static string FindFile(string root, string path, string[] extensions)
		{
			if (root == null || path.Length == 0)
				return null;
			string[] parts = path.Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = FindEntry(dir, parts[i], true);
				if (dir == null)
					return null;
			}
			foreach (string ext in extensions)
			{
				string file = FindEntry(dir, parts[parts.Length - 1] + ext, false);
				if (file != null)
					return file;
			}
			return null;
		}

		static string FindEntry(string dir, string name, bool directory)
		{
			string exact = Path.Combine(dir, name);
			if (directory ? Directory.Exists(exact) : File.Exists(exact))
				return exact;
			if (!Directory.Exists(dir))
				return null;
			IEnumerable<string> entries = directory ? Directory.EnumerateDirectories(dir) : Directory.EnumerateFiles(dir);
			foreach (string entry in entries)
			{
				if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase))
					return entry;
			}
			return null;
		}
	}

	// Blank stand-ins for art: a placeholder of the asked type, named after the asset.
	internal static class AssetPlaceholder
	{
		internal static string NameOf(string path)
		{
			string fileName = path.Substring(path.LastIndexOf('/') + 1);
			int dot = fileName.LastIndexOf('.');
			return dot > 0 ? fileName.Substring(0, dot) : fileName;
		}

		// An untyped load of art with no file: the asset database would know its type; the path's folders tell it here.
		internal static Type TypeOf(string path)
		{
			string p = path.ToLowerInvariant();
			if (p.Contains("prefab")) return typeof(GameObject);
			if (p.Contains("sound") || p.Contains("bgm") || p.Contains("audio")) return typeof(AudioClip);
			if (p.Contains("texture") || p.Contains("image") || p.Contains("icon") || p.Contains("logo")) return typeof(Texture2D);
			if (p.Contains("material")) return typeof(Material);
			return typeof(GameObject);
		}

		internal static Object Create(Type type, string assetName)
		{
			if (type == typeof(TextAsset))
				return null;
			if (type == typeof(Object) || type == typeof(GameObject))
				return Prefab(assetName);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Prefab(assetName);
				return go.GetComponent(type) ?? go.AddComponent(type);
			}
			Object o;
			if (type == typeof(Texture) || type == typeof(Texture2D))
				o = new Texture2D(32, 32);
			else if (type == typeof(Material))
				o = new Material(Shader.Find("Diffuse"));
			else if (type == typeof(Shader))
				return Shader.Find(assetName);
			else
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (Exception) { return null; }
			}
			o.name = assetName;
			return o;
		}

		static GameObject Prefab(string assetName)
		{
			return GameObject.CreateAsset(assetName);
		}
	}
}
