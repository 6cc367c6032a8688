using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Moves between the game's scenes and keeps the selected mission. Loading goes through the
/// loading scene on to the town; Mission loads nextSceneName.
/// </summary>
public class SceneController : MonoBehaviour
{
	private static SceneController s_instance = null;
	public static SceneController Instance { get { return s_instance; } }

	public int m_select_mCode = 0;
	public int m_selectChapter = 0;
	public int m_selectStage = 0;

	public string nextSceneName = null;

	/// <summary>
	/// Raised once when the current scene is left; listeners are dropped after each raise.
	/// </summary>
	public event EventHandler CurrentSceneLeft;

	SCENE_ID m_cursceneid = SCENE_ID.None;
	SCENE_ID m_targetSceneID = SCENE_ID.None;
	bool m_loading = false;

	public SCENE_ID cursceneid { get { return m_cursceneid; } }
	public bool loading { get { return m_loading; } }
	public bool IsMissionScene { get { return m_cursceneid == SCENE_ID.Mission; } }

	void Awake()
	{
		s_instance = this;
		m_cursceneid = SceneIDFromName(Application.loadedLevelName);
	}

	void OnDestroy()
	{
		if (s_instance == this) s_instance = null;
	}

	public void GotoScene(SCENE_ID sceneID)
	{
		EventHandler left = CurrentSceneLeft;
		CurrentSceneLeft = null;
		if (left != null)
			left(this, EventArgs.Empty);

		m_loading = true;
		if (sceneID == SCENE_ID.Loading)
		{
			m_targetSceneID = SCENE_ID.Loading;
			LoadScene("03_Loading");
		}
		else if (sceneID == SCENE_ID.Mission)
		{
			m_targetSceneID = SCENE_ID.Mission;
			LoadScene(nextSceneName);
		}
		else
		{
			m_targetSceneID = sceneID;
			LoadScene(SceneName(sceneID));
		}
	}

	/// <summary>
	/// Called by SystemManager once a requested level is in place.
	/// </summary>
	public void OnSceneLoaded(BaseSceneMain main)
	{
		if (m_targetSceneID == SCENE_ID.None)
		{
			// A level not asked for here (the first one): its main names it.
			m_cursceneid = (main != null) ? main.sceneid : SceneIDFromName(Application.loadedLevelName);
			m_loading = false;
			return;
		}

		m_cursceneid = m_targetSceneID;
		m_targetSceneID = SCENE_ID.None;

		if (m_cursceneid == SCENE_ID.Loading)
		{
			// The loading scene is shown for a frame, then the town follows.
			StartCoroutine(LoadTownAfterLoadingScene());
		}
		else
		{
			m_loading = false;
		}
	}

	IEnumerator LoadTownAfterLoadingScene()
	{
		yield return null;
		m_targetSceneID = SCENE_ID.Town;
		LoadScene(SceneName(SCENE_ID.Town));
	}

	void LoadScene(string sceneName)
	{
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		if (bundleSys.packageMode && sceneName != SceneName(SCENE_ID.LogoAndLogin))
		{
			// Package mode leaves the current chapter's bundles, loads the next's; the scene loader then loads the level (the login's is in the player itself).
			bundleSys.ChapterLeave();
			bundleSys.StartLoadChapterPackage(ChapterOf(sceneName), sceneName, null);
		}
		else
		{
			Application.LoadLevel(sceneName);
		}
	}

	string SceneName(SCENE_ID sceneID)
	{
		switch (sceneID)
		{
		case SCENE_ID.Intro:				return "00_Intro";
		case SCENE_ID.LogoAndLogin:			return "01_LogoAndLogin";
		case SCENE_ID.CharSelectAndCreate:	return "02_CharSelectAndCreate";
		case SCENE_ID.Loading:				return "03_Loading";
		case SCENE_ID.Town:
			return (SystemManager.Instance.userInfo.townCode > 0) ? "04_Town_2" : "04_Town";
		case SCENE_ID.Mission:				return nextSceneName;
		}
		return null;
	}

	static SCENE_ID SceneIDFromName(string sceneName)
	{
		switch (sceneName)
		{
		case "00_Intro":				return SCENE_ID.Intro;
		case "01_LogoAndLogin":			return SCENE_ID.LogoAndLogin;
		case "02_CharSelectAndCreate":	return SCENE_ID.CharSelectAndCreate;
		case "03_Loading":				return SCENE_ID.Loading;
		case "04_Town":
		case "04_Town_2":				return SCENE_ID.Town;
		case "":
		case null:						return SCENE_ID.None;
		}
		return SCENE_ID.Mission;
	}

	/// <summary>
	/// Mission scenes are named chapter then stage ("205"); the named scenes are in the common package.
	/// </summary>
	static int ChapterOf(string sceneName)
	{
		if (string.IsNullOrEmpty(sceneName) || sceneName.Length != 3 || !char.IsDigit(sceneName[0]))
			return 0;
		return sceneName[0] - '0';
	}
}
