/*
 * Survives level changes and reads a scene resource list from a text file under the data path into
 * four name lists, which GetResourceList exposes. A debug button loads the list. Once textures are
 * listed, it becomes an unload button that notifies the InstanceResource and StreamScene
 * components on this object. Unloading returns to the level recorded at Start and destroys this
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInfoLoader : MonoBehaviour
{
	public enum	ResourceType
	{
		texture = 0,
		material,
		fbx,
		pf
	}

	[SerializeField]
	private	int		guiOffset = 0;
	[SerializeField]
	private	string	m_dataPath = null;

	public string	dataPath
	{
		get { return m_dataPath; }
	}

	private	InstanceResource[]	m_resourceLoader = null;
	private	StreamScene		m_sceneLoader = null;

	private List<string>		m_texNames = new List<string>();
	private List<string>		m_matNames = new List<string>();
	private List<string>		m_fbxNames = new List<string>();
	private List<string>		m_charNames = new List<string>();

	public	string				m_startSceneName = null;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start ()
	{
		m_resourceLoader = GetComponents<InstanceResource>();
		m_sceneLoader = GetComponent<StreamScene>();

		// Records the level active at start so UnLoadScene can return to it.
		m_startSceneName = Application.loadedLevelName;
	}

	/// <summary>
	/// Hands back the internal list itself, not a copy, so a later Clear or LoadScene changes what
	/// the caller holds.
	/// </summary>
	public void	GetResourceList(ResourceType resourceType, ref List<string> outList)
	{
		switch(resourceType)
		{
			case ResourceType.texture :
				outList = m_texNames;
				break;
			
			case ResourceType.material :
				outList = m_matNames;
				break;
			
			case ResourceType.fbx :
				outList = m_fbxNames;
				break;

			case ResourceType.pf :
				outList = m_charNames;
				break;
		}
	}

	private void Clear()
	{
		m_texNames.Clear();
		m_matNames.Clear();
		m_fbxNames.Clear();
		m_charNames.Clear();
	}

    public void	LoadScene()
	{
		Clear();

		System.IO.StreamReader	str = System.IO.File.OpenText(Application.dataPath + "/" + m_dataPath + ".txt");
		string	work;
		// Phase counts header lines in the order they appear, whatever their text: the first
		// header sends lines to textures, the second to materials, and so on. Lines before the
		// first header and after a fifth are ignored, and empty lines are added like names.
		int		phase = 0;
		while(str.EndOfStream == false)
		{
			work = str.ReadLine();
			if (work == "//textures" || work == "//matrials" || work == "//models" || work == "//char prefabs")
			{
				phase++;
			}
			else
			{
				switch (phase)
				{
					case 1 :
						m_texNames.Add(work);
						break;
					
					case 2 :
						m_matNames.Add(work);
						break;
					
					case 3 :
						m_fbxNames.Add(work);
						break;

					case 4 :
						m_charNames.Add(work);
						break;
				}
			}
		}
		
		str.Close();
	}

	private void	UnLoadScene()
	{
		foreach(InstanceResource res in m_resourceLoader)
		{
			res.OnLevelLeave();
		}

		m_sceneLoader.OnLevelLeave();
		
		Clear();

		Application.LoadLevel(m_startSceneName);

		// DontDestroyOnLoad keeps this object through the level change, so it is destroyed
		// explicitly.
		GameObject.Destroy(gameObject);
	}

    void OnGUI ()
	{
		GUILayout.Space(guiOffset);

		GUILayout.BeginHorizontal();

		// A list with no textures keeps the load button showing even after loading.
		if (m_texNames.Count == 0)
		{
			if (GUILayout.Button("load " + m_dataPath))
			{
				LoadScene();
			}
		}
		else
		{
			if (GUILayout.Button("UnLoad "))
			{
				UnLoadScene();
			}
		}
		
		GUILayout.EndHorizontal();
	}
}
