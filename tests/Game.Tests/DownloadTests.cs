using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

// Job 3: download and load game data — which packs need a download (split info against the files under the bundle root), and an icon pack read from its bundle.
public class DownloadTests
{
	[Fact]
	public void OnlyPacksWithAMissingFileNeedADownload()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain, 300));
		BundleLoadSystem bundles = manager.bundleLoadSystem;
		string dir = "dl-" + System.Guid.NewGuid().ToString("N") + "/";
		Directory.CreateDirectory(BundleLoadSystem.bundleRoot + dir);
		File.WriteAllBytes(BundleLoadSystem.bundleRoot + dir + "a.bin", new byte[4]);
		PlayerBoot.Set(bundles, "m_splitInfo", new TextAsset("//\n4:" + dir + "a.bin\n//\n4:" + dir + "b.bin\n"));

		bundles.ScanBundleRoot();
		Assert.True(bundles.needDownload);

		File.WriteAllBytes(BundleLoadSystem.bundleRoot + dir + "b.bin", new byte[4]);
		bundles.ScanBundleRoot();
		Assert.False(bundles.needDownload);
		bool ended = false;
		bundles.CheckBundleDownLoad(www => ended = true);
		Assert.True(ended);
		Directory.Delete(BundleLoadSystem.bundleRoot + dir, true);
	}

	// An icon is read from its pack under the bundle root (a zip bundle made here), then answered from the loader's cache.
	[Fact]
	public void IconIsLoadedFromItsPackThenFromTheCache()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain, 300));
		string name = "icon" + System.Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(BundleLoadSystem.bundleRoot + "Icon");
		string pack = BundleLoadSystem.bundleRoot + "Icon/" + name + "_t.bin";
		using (ZipArchive zip = ZipFile.Open(pack, ZipArchiveMode.Create))
			zip.CreateEntry("Icon/" + name + ".png");
		BundleLoadSystem loader = manager.bundleLoadSystem;		// hands the load to its IconPackLoader, as the icon users call it

		Object loaded = null, again = null;
		loader.LoadIconData("Icon/" + name + ".png", obj => loaded = obj);
		Assert.True(EngineLoop.RunUntil(() => loaded != null, 300));
		Assert.IsAssignableFrom<Texture>(loaded);
		File.Delete(pack);
		loader.LoadIconData("Icon/" + name + ".png", obj => again = obj);
		Assert.Same(loaded, again);
	}
}
