// The packs' download host's stand-in, beside the game server's on its listener: <Packs><version>/Android/PackNN.pak, made at run time from the
// split info (Resources/Xml/Text/SplitInfo.txt: "//" opens each pack, then a "size:file" line for each bundle file it holds) in the layout
// BundleLoadSystem.WriteBundle reads: a 1024-byte head, then each file at its size. A bundle file is the engine stand-in's zip (AssetBundle.cs)
// holding the assets its pack info lists (s_bundleLists): a text asset with its content from Resources/, art as an empty entry; the zip's comment
// pads it to its size (the split info leaves the tables' bundle, ShareData.bin, room to grow).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace GameServer
{
	public partial class LocalGameServer
	{
		public const string Packs = "http://localhost:3775/download/jalvizo/";

		// Which pack info (Resources/Xml/Text) lists a bundle's assets, and after which "key:" line; a bundle not here (a scene, or one PC,
		// NPC or icon asset) holds no entries: its loader asks its asset by path and gets the asset's placeholder.
		static readonly Dictionary<string, string[]> s_bundleLists = new Dictionary<string, string[]>
		{
			{ "f.bin", new[] { "GermanFont" } }, { "ShareData.bin", new[] { "ShareDataInfo" } }, { "ushare.bin", new[] { "uisharepackinfo" } },
			{ "u02sel.bin", new[] { "02selectuipackinfo" } }, { "u04tow.bin", new[] { "04townuipackinfo" } },
			{ "c000.bin", new[] { "c0packinfo", "key:0" } }, { "c001.bin", new[] { "c0packinfo", "key:1" } }, { "si04.bin", new[] { "si04info" } },
			{ "u05mis.bin", new[] { "05missionuipackinfo" } }, { "u05tut.bin", new[] { "05tutuipackinfo" } }, { "u06are.bin", new[] { "06arenauipackinfo" } },
			{ "c002.bin", new[] { "c0packinfo", "key:2" } }, { "c003.bin", new[] { "c0packinfo", "key:3" } }, { "c004.bin", new[] { "c0packinfo", "key:4" } },
			{ "c100.bin", new[] { "c1packinfo", "key:0" } }, { "c101.bin", new[] { "c1packinfo", "key:1" } }, { "c200.bin", new[] { "c2packinfo", "key:0" } },
			{ "c300.bin", new[] { "c3packinfo", "key:0" } }, { "si05.bin", new[] { "si05info" } },
		};

		// The pack a URL names, null for any other URL.
		private static byte[] Pack(Uri url)
		{
			string path = url.AbsolutePath;
			if (!url.AbsoluteUri.StartsWith(Packs) || !path.EndsWith(".pak"))
				return null;
			int index = int.Parse(path.Substring(path.Length - 6, 2));
			MemoryStream pak = new MemoryStream();
			pak.SetLength(1024);
			pak.Position = 1024;
			foreach (string line in SplitInfo()[index])
			{
				int size = int.Parse(line.Split(':')[0]);
				pak.Write(Bundle(line.Split(':')[1], size), 0, size);
			}
			return pak.ToArray();
		}

		// The split info's packs, each its "size:file" lines.
		private static List<List<string>> SplitInfo()
		{
			List<List<string>> packs = new List<List<string>>();
			foreach (string line in File.ReadAllLines(Data("Xml/Text/SplitInfo.txt")))
			{
				if (line.StartsWith("//"))
					packs.Add(new List<string>());
				else if (line.Length > 0)
					packs[packs.Count - 1].Add(line);
			}
			return packs;
		}

		// A bundle file, stored (not compressed) so that its size follows from its entries alone.
		private static byte[] Bundle(string file, int size)
		{
			string[] list;
			s_bundleLists.TryGetValue(file, out list);
			for (string comment = ""; ; )
			{
				MemoryStream bundle = new MemoryStream();
				using (ZipArchive zip = new ZipArchive(bundle, ZipArchiveMode.Create, true))
				{
					foreach (string asset in list == null ? new string[0] : Assets(list))
					{
						bool text = Array.IndexOf(new[] { ".txt", ".xml", ".bytes", ".csv", ".json" }, Path.GetExtension(asset).ToLowerInvariant()) >= 0;
						byte[] content = text ? File.ReadAllBytes(Data(asset.Substring("Assets/Resources/".Length))) : new byte[0];
						using (Stream entry = zip.CreateEntry(asset, CompressionLevel.NoCompression).Open())
							entry.Write(content, 0, content.Length);
					}
					zip.Comment = comment;
				}
				if (bundle.Length == size)
					return bundle.ToArray();
				if (comment.Length > 0 || bundle.Length > size)
					throw new InvalidDataException(file + " is " + bundle.Length + " bytes, more than the split info's " + size);
				comment = new string(' ', size - (int)bundle.Length);
			}
		}

		// The asset paths a pack info lists (after its key line, up to the next, when a key is given); "//" lines head its sections.
		private static IEnumerable<string> Assets(string[] list)
		{
			bool on = list.Length == 1;
			foreach (string line in File.ReadAllLines(Data("Xml/Text/" + list[0] + ".txt")))
			{
				if (line.StartsWith("key:"))
					on = list.Length == 1 || line == list[1];
				else if (on && line.Length > 0 && !line.StartsWith("//"))
					yield return line;
			}
		}

		// A file under Resources/, the data folder beside Game.csproj.
		private static string Data(string path)
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
					return Path.Combine(dir.FullName, "Resources", path);
			throw new FileNotFoundException("no Resources folder above " + AppContext.BaseDirectory);
		}
	}
}
