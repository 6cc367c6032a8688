// The streaming debug scene, a scene of its own that no game flow loads: its object holding the resource list loader, the scene streamer and a resource
// loader for each kind, all linked to the list loader. The start opens it first when asked, as a build with that scene first would; its list ships in
// the player's data folder, from Resources/, its resources' bundle beside it.
using System.IO;
using System.IO.Compression;
using UnityEngine;

public static partial class PlayerBoot
{
	public const string StreamList = "StreamScene";

	public static void Stream()
	{
		EngineLoop.Reset();
		string list = ((TextAsset)Resources.Load(StreamList)).text;
		File.WriteAllText(Path.Combine(Application.dataPath, StreamList + ".txt"), list);
		// the resource bundle the build ships beside its data folder, where the scene's loaders ask for it (../AssetBundles): each resource its list names
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "..", "AssetBundles"));
		using (ZipArchive bundle = new ZipArchive(File.Create(Path.Combine(Application.dataPath, "..", "AssetBundles", "packed_resource.unity3d")), ZipArchiveMode.Create))
			foreach (string line in list.Split('\n'))
				if (line.Trim() != "" && !line.StartsWith("//")) bundle.CreateEntry(line.Trim());
		Application.levelNames = new string[] { "StreamDebug" };
		Application.levelLoader = name => { if (name == "StreamDebug") StreamDebug(); };
		Application.LoadLevel(0);
	}

	static void StreamDebug()
	{
		GameObject go = new GameObject("SceneInfoLoader");
		go.SetActive(false);
		SceneInfoLoader info = go.AddComponent<SceneInfoLoader>();
		Set(info, "m_dataPath", StreamList);
		Set(go.AddComponent<StreamScene>(), "infoLoader", info);
		foreach (SceneInfoLoader.ResourceType kind in System.Enum.GetValues(typeof(SceneInfoLoader.ResourceType)))
		{
			InstanceResource loader = go.AddComponent<InstanceResource>();
			Set(loader, "m_resourceType", kind);
			Set(loader, "infoLoader", info);
		}
		go.SetActive(true);
	}
}
