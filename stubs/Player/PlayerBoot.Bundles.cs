// The first scene's bundle system: BundleLoadSystem on SystemManager with its loaders (children) and the lists each reads, as the scene held them.
using UnityEngine;

public static partial class PlayerBoot
{
	static void Bundles(GameObject system, bool packageMode)
	{
		BundleLoadSystem bundles = system.AddComponent<BundleLoadSystem>();
		Set(bundles, "m_packageMode", packageMode);
		Lists(bundles, "m_splitInfo", "SplitInfo");
		// the packs' host: the start points the download at this machine, as it does the game server, for each service the build may be made for (the code picks by service)
		Set(bundles, "m_arrDownloadURL", new string[] { GameServer.LocalGameServer.Packs, GameServer.LocalGameServer.Packs, GameServer.LocalGameServer.Packs });
		Set(bundles, "m_fontDataLoader", Lists(Child<FontPackLoader>(system, "FontPackLoader"), "m_textAsset", "GermanFont"));
		Set(bundles, "m_shareDataLoader", Lists(Child<ShareDataBundleLoader>(system, "ShareDataBundleLoader"), "m_textAsset", "ShareDataInfo"));
		Set(bundles, "m_uiDataLoader", Lists(Child<UIDataBundleLoader>(system, "UIDataBundleLoader"), "m_textAsset", "uisharepackinfo", "02selectuipackinfo", "04townuipackinfo", "05missionuipackinfo",
			"05tutuipackinfo", "06arenauipackinfo"));
		Set(bundles, "m_pcPackLoader", Child<PcPackLoader>(system, "PcPackLoader"));
		IconPackInfoLoader icons = Lists(Child<IconPackInfoLoader>(system, "IconPackInfoLoader"), "m_textAsset", "IconInfoList");
		Set(bundles, "m_iconPackInfoLoader", icons);
		Set(bundles, "m_iconPackLoader", Child<IconPackLoader>(system, "IconPackLoader"));
		Set(bundles.iconPackLoader, "m_iconPackInfoLoader", icons);
		SceneDataLoader scene = Child<SceneDataLoader>(system, "SceneDataLoader");
		Set(bundles, "m_sceneDataLoader", scene);
		Set(scene, "m_npcPackInfoLoader", Lists(Child<NpcPackInfoLoader>(scene.gameObject, "NpcPackInfoLoader"), "m_textAsset", "NpcInfo"));
		ChapterDataListLoader chapters = Lists(Child<ChapterDataListLoader>(scene.gameObject, "ChapterDataListLoader"), "m_textAssets", "c0packinfo", "c1packinfo", "c2packinfo", "c3packinfo");
		Set(scene, "m_chapterDataListLoader", chapters);
		SceneInfomationLoader info = Lists(Child<SceneInfomationLoader>(scene.gameObject, "SceneInfomationLoader"), "m_commonTextInfo",
			"Sceneinfo/02_CharSelectAndCreate", "Sceneinfo/03_Loading", "Sceneinfo/04_Town", "Sceneinfo/04_Town_2", "Sceneinfo/05_Mission",
			"Sceneinfo/06_Arena", "Sceneinfo/07_BossEvent", "Sceneinfo/Jalvizo_chapter4_tutorial");
		Lists(info, "m_1_ChapterTextInfo", "Sceneinfo/101", "Sceneinfo/102", "Sceneinfo/103", "Sceneinfo/104", "Sceneinfo/105", "Sceneinfo/106", "Sceneinfo/107");	// the other chapters' scenes, by stage
		Lists(info, "m_2_ChapterTextInfo", "Sceneinfo/201", "Sceneinfo/202", "Sceneinfo/203");
		Set(scene, "m_sceneInfoLoader", info);
		Set(info, "m_chapterDataListLoader", chapters);
		Set(scene, "m_sceneItemLoader", Lists(Child<SceneItemResourceLoader>(scene.gameObject, "SceneItemResourceLoader"), "m_textAsset", "si04info", "si05info"));
		Set(bundles, "m_sceneLoader", Child<SceneLoader>(system, "SceneLoader"));
	}

	// The lists a loader reads: text assets of Resources/Xml/Text (one, or an array in the order given).
	static T Lists<T>(T loader, string field, params string[] names) where T : Component
	{
		TextAsset[] texts = System.Array.ConvertAll(names, name => (TextAsset)Resources.Load("Xml/Text/" + name, typeof(TextAsset)));
		Set(loader, field, Field(loader, field).FieldType.IsArray ? (object)texts : texts[0]);
		return loader;
	}
}
