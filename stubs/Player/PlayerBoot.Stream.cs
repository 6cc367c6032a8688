// The streaming debug scene, a scene of its own that no game flow loads: its object holding the resource list loader, the scene streamer and a resource
// loader for each kind, all linked to the list loader. The start opens it first when asked, as a build with that scene first would; its list ships in
// the player's data folder, from Resources/.
using System.IO;
using UnityEngine;

public static partial class PlayerBoot
{
	public const string StreamList = "StreamScene";

	public static void Stream()
	{
		EngineLoop.Reset();
		File.WriteAllText(Path.Combine(Application.dataPath, StreamList + ".txt"), ((TextAsset)Resources.Load(StreamList)).text);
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
