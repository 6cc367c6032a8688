/// <summary>
/// Builds a scene bundle file name from a chapter index and scene name, downloads the bundle in a
/// coroutine and, once it is held, opens the scene with Application.LoadLevel. SceneLeave unloads
/// that bundle.
/// </summary>
public class SceneLoader : UnityEngine.MonoBehaviour
{
	public void StartSceneLoad(int chapterIndex, string sceneName)
	{
		this.m_chapterIndex = chapterIndex;
		this.m_sceneName = sceneName;
		this.LoadScene();
	}

	private void LoadScene()
	{
		string packagePath;
		// Example: "04_Town" sits at index 2, so num is 3 and the path is bundleRoot +
		// "c0s03.bin". A name not in the table logs an error and returns without loading anything.
		if (this.m_chapterIndex == 0)
		{
			int num = -1;
			for (int i = 0; i < SceneLoader.m_chapter0Names.Length; i++)
			{
				if (SceneLoader.m_chapter0Names[i].CompareTo(this.m_sceneName) == 0)
				{
					num = i + 1;
					break;
				}
			}
			if (num < 0)
			{
				DebugUtil.Error("LoadScene is error! sceneName = " + this.m_sceneName, false);
				return;
			}
			packagePath = string.Concat(new object[]
			{
				BundleLoadSystem.bundleRoot,
				"c0s",
				string.Format("{0:00}", num),
				".bin"
			});
		}
		else
		{
			// The name is read as one chapter character followed by two digits; "105x" gives
			// "c1s05.bin". m_chapterIndex itself does not appear in the path. Substring throws on
			// names shorter than three characters, and int.Parse throws when those two characters
			// are not a number.
			packagePath = string.Concat(new object[]
			{
				BundleLoadSystem.bundleRoot,
				"c",
				this.m_sceneName.Substring(0, 1),
				"s",
				string.Format("{0:00}", int.Parse(this.m_sceneName.Substring(1, 2))),
				".bin"
			});
		}
		base.StartCoroutine(this._LoadScene(packagePath));
	}

	private System.Collections.IEnumerator _LoadScene(string packagePath)
	{
		DebugUtil.Log("packagePath = " + packagePath, false);
		WWWLoadHandle downLoader = WWWLoader.Instance.Load(packagePath);
		while (downLoader.state == WWWDownloadState.Loading)
		{
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		// On error the scene is not opened and the caller gets no notice.
		if (downLoader.error != null)
		{
			DebugUtil.Log(downLoader.error, false);
		}
		else
		{
			this.m_sceneBundle = downLoader.www.assetBundle;
			UnityEngine.Application.LoadLevel(this.m_sceneName);
		}
		yield break;
	}

	public void SceneLeave()
	{
		if (this.m_sceneBundle != null)
		{
			this.m_sceneBundle.Unload(false);
			this.m_sceneBundle = null;
		}
	}

	private static string[] m_chapter0Names = new string[]
	{
		"02_CharSelectAndCreate",
		"03_Loading",
		"04_Town",
		"04_Town_2",
		"05_Mission",
		"06_Arena",
		"07_BossEvent",
		"Jalvizo_chapter4_tutorial"
	};

	private int m_chapterIndex;

	private string m_sceneName;

	[UnityEngine.SerializeField]
	private UnityEngine.AssetBundle m_sceneBundle;
}
