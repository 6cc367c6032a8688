/*
 * Sets the static asset bundle root path in Awake and keeps this object alive across scene loads.
 * It also holds inspector references to the bundle, UI, scene data and scene loaders.
 */
using System;
using UnityEngine;


using Object = UnityEngine.Object;

public class TestBundleLoader : MonoBehaviour
{
    [SerializeField]
    ShareDataBundleLoader m_shareDataLoader;
    [SerializeField]
    UIDataBundleLoader m_uiDataLoader;
    [SerializeField]
    SceneDataLoader m_sceneDataLoader;

    [SerializeField]
    SceneLoader m_sceneLoader;

    /// <summary>
    /// Static, so every instance shares the path that the most recent Awake set.
    /// </summary>
    static string m_bundelRoot;

    [SerializeField]
    string m_sceneName;

    [SerializeField]
    string m_sceneInfoPath;

    int m_curChapterNum;

    public static string kaVersion = "13120900/";
    
	void Awake ()
    {
        if (Application.isEditor)
        { 
            // In the editor the path is a project-relative AssetBundles folder with an Android
            // subfolder. On a device it is under persistentDataPath. kaVersion ends in a slash, so
            // the result is a folder path.
            m_bundelRoot = Application.dataPath + "/../AssetBundles/source/" + kaVersion + "Android/";
        }
        else
        { 
            m_bundelRoot = Application.persistentDataPath + "/Animus.app/b01/" + kaVersion;
        }

        // DontDestroyOnLoad keeps this object and its loader references through scene changes.
        Object.DontDestroyOnLoad(this);
	}
	
    void Start()
    {
        m_curChapterNum = 1;
    }

	void Update ()
    {
	}
}
