/*
 * Reads the text asset for the current scene and sorts its lines into data paths and character
 * names for SceneDataLoader. Chapter 0 picks a common asset by scene name, while chapters 1 to 5
 * pick by the local character's selected stage. Section header lines switch which list the
 * following lines go to. The package indices for the data paths are then put into m_dataIndexQue
 * by the chapter data list loader before the callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInfomationLoader : MonoBehaviour
{
	/// <summary>
	/// 씬 인포메이션에 대한 로딩이 끝났을 때 호출되는 델리게이트입니다.
	/// </summary>
	public delegate void SceneInfoLoadCompleatCB ();

	[SerializeField]
	ChapterDataListLoader m_chapterDataListLoader;
	
	[SerializeField]
	TextAsset[] m_commonTextInfo;
	[SerializeField]
	TextAsset[] m_1_ChapterTextInfo;
	[SerializeField]
	TextAsset[] m_2_ChapterTextInfo;
	[SerializeField]
	TextAsset[] m_3_ChapterTextInfo;
	[SerializeField]
	TextAsset[] m_4_ChapterTextInfo;
	[SerializeField]
	TextAsset[] m_5_ChapterTextInfo;

	public List<string> m_dataPathList = new List<string>();				//데이터 파일 이름이 들어간다.
	public Queue<string> m_charPathQue = new Queue<string>();					//캐릭터 파일 경로가 들어간다. 
	public Queue<int> m_dataIndexQue = new Queue<int>();					//데이터 파일의 인덱스가 번들별로 들어간다.

	public void LoadSceneInfo(int chapterNum, string curSceneName, SceneInfoLoadCompleatCB cb)
	{
		SystemManager sysMgr = SystemManager.Instance;
		LocalUserInfoSystem localUserMgr = sysMgr.localUserInfo;
		LocalCharacterInfo characterInfo = localUserMgr.CurrentCharInfo;
		Debug.Log("chapterNum = "+chapterNum +"select_stage = "+(characterInfo != null ? characterInfo.select_stage : 0));
		// Default when chapter 0 gets an unlisted scene name; a chapter outside 0 to 5 also keeps
		// it.
		TextAsset curInfo = m_commonTextInfo[0];
		
		switch(chapterNum)
		{
		case 0:
			switch(curSceneName)
			{
			case "02_CharSelectAndCreate":
				curInfo = m_commonTextInfo[0];
				break;
			case "03_Loading":
				curInfo = m_commonTextInfo[1];
				break;
			case "04_Town":
				curInfo = m_commonTextInfo[2];
				break;
			case "04_Town_2":
				curInfo = m_commonTextInfo[3];
				break;
			case "05_Mission":
				curInfo = m_commonTextInfo[4];
				break;
			case "06_Arena":
				curInfo = m_commonTextInfo[5];
				break;
			case "07_BossEvent":
				curInfo = m_commonTextInfo[6];
				break;
			case "Jalvizo_chapter4_tutorial":
				curInfo = m_commonTextInfo[7];
				break;
			default:
				break;
			}
			break;
		case 1:
			// Stages count from 1, so select_stage 1 picks element 0; characterInfo must not be
			// null for chapters 1 to 5.
			curInfo = m_1_ChapterTextInfo[characterInfo.select_stage-1];
			break;
		case 2:
			curInfo = m_2_ChapterTextInfo[characterInfo.select_stage-1];
			break;
		case 3:
			curInfo = m_3_ChapterTextInfo[characterInfo.select_stage-1];
			break;
		case 4:
			curInfo = m_4_ChapterTextInfo[characterInfo.select_stage-1];
			break;
		case 5:
			curInfo = m_5_ChapterTextInfo[characterInfo.select_stage-1];
			break;
		}
		
		string spliter = "\r\n";
		
		// Splitting on '\r' and '\n' separately leaves an empty entry between them, e.g. "a\r\nb"
		// gives "a", "", "b"; the length check below drops it.
		string[] splitStringArray = curInfo.text.Split(spliter.ToCharArray());
		
		// Lines before any header, and lines under every header except the character one, go to
		// m_dataPathList.
		SCENE_BUNDLE_INFO_PHASE m_curPhase = SCENE_BUNDLE_INFO_PHASE.READY;

		//시트를 “//” 단위로 나눈다.
		foreach (string curFilePath in splitStringArray)
		{
			if (curFilePath.Length == 0)
				continue;
			
			//texture파일들의 이름을 넣는다.
			if (curFilePath.Contains("//textures"))
			{
				m_curPhase = SCENE_BUNDLE_INFO_PHASE.TEXTURES;
				continue;
			}
			//matrial 파일들의 이름을 넣는다.
			else if (curFilePath.Contains("//matrials"))
			{
				m_curPhase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;
				continue;
			}
			//models 파일들의 이름을 넣는다.
			else if (curFilePath.Contains("//models"))
			{
				m_curPhase = SCENE_BUNDLE_INFO_PHASE.MODELS;
				continue;
			}
			//사운드 파일들의 이름을 넣는다.
			else if (curFilePath.Contains("//audio"))
			{
				m_curPhase = SCENE_BUNDLE_INFO_PHASE.SOUND;
				continue;
			}
			//캐릭터 파일들의 이름을 넣는다.
			else if (curFilePath.Contains("//char prefabs"))
			{
				m_curPhase = SCENE_BUNDLE_INFO_PHASE.CHARS;
				continue;
			}
			else if (m_curPhase == SCENE_BUNDLE_INFO_PHASE.CHARS)
			{
				m_charPathQue.Enqueue(curFilePath);
			}
			else
			{
				m_dataPathList.Add(curFilePath);
			}
		}
		
		//배열화 된 데이터 파일 이름으로 부터 bin 데이터를 받아온다.
		m_chapterDataListLoader.GetAllPackageDataNum(m_dataPathList, ref m_dataIndexQue);
        cb();
	}

	/// <summary>
	/// m_dataIndexQue is left as is; SceneDataLoader empties it as it dequeues each package.
	/// </summary>
	public void SceneLeave()
	{
		m_dataPathList.Clear();
		m_charPathQue.Clear();
	}
}
