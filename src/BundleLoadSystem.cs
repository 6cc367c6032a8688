/*
 * Drives startup and per-scene asset loading for a persistent Unity object, and keeps pack files
 * on local storage in step with a bundled size list. On Start it parses the split-info text into
 * pack entries and queues each pack that has a missing file. CheckBundleDownLoad then downloads
 * that queue one pack at a time, slices each pack into its files under bundleRoot, and finally
 * calls the stored callback. Common loading is a callback chain through the font, share, icon,
 * NPC, UI and PC loaders that ends in the OpenBundle callback; chapter loading chains UI, chapter
 * data, scene info and scene data into the scene loader. The .bin phase callbacks share
 * m_loadPhase, and every load shares the progress and file-name fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Completion callback used by the loading chains; it receives the finished WWW, or null when a
/// chain ends without a download of its own (OnPcCommonLoadEnd, ChapterPackageLoadCompleatLast,
/// OnBundleDownLoadEnd).
/// </summary>
public delegate void LoadPackageCompleatCB( WWW d );

/// <summary>
/// Methods here call the serialized loader references without null checks, so each loader field has
/// to be assigned before any chain starts.
/// </summary>
public class BundleLoadSystem : MonoBehaviour
{
    // ===== パッケージモード対応 =======
    [SerializeField]
    bool m_packageMode = true;      // パッケージモードのon/off;
    /// <summary>
    /// Phase of the .bin package now loading; each completion stores its bundle under this key and
    /// then advances it, and both the common and chapter callbacks read and write this same field.
    /// </summary>
    SCENE_BUNDLE_INFO_PHASE m_loadPhase;

    /// <summary>
    /// Static so bundleRoot can be read without an instance; it is set in Awake and is null before
    /// then.
    /// </summary>
    static string m_bundelRoot;


    /// <summary>
    /// Callback stored by OpenBundle and called at the end of the common chain.
    /// </summary>
    LoadPackageCompleatCB m_commonLoadCB;
    /// <summary>
    /// Chapter number; 0 or less takes the scene-name branch in StartLoadChapterPackage, and the
    /// value is also the index into m_packageBasicNames.
    /// </summary>
    int m_curChapterIndex = 0;
    string m_curSceneName;
    LoadPackageCompleatCB m_chapterLoadCB;

    /// <summary>
    /// Index 0 is the common package prefix and 1 to 5 are chapter prefixes; GetPackageBasic
    /// indexes this array directly, so a chapter outside 0 to 5 throws.
    /// </summary>
    string[] m_packageBasicNames = { "com", "c1", "c2", "c3", "c4", "c5" };

    /// <summary>
    /// Resolved through LoadResource in LoadCommonResource; m_defaultMaterials gets one entry per
    /// path in the same order, null entries included.
    /// </summary>
    [SerializeField]
    string[] m_defaultMaterialsPaths =
    {
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Cat/Materials/Player_Cat_Clothes000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/chipmunk/Materials/Player_Chipmunk_Clothes000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Bear/Materials/Player_Bear_Clothes000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Cat/Materials/Player_Cat_Weapon000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/chipmunk/Materials/Player_Chipmunk_Weapon000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Bear/Materials/Player_Bear_Weapon000.mat",
    };
    [SerializeField]
    List<Material> m_defaultMaterials = new List<Material>();       // PC見た目マテリアル

    [SerializeField]
    string[] m_commonMaterialsPath =
    {
        "Assets/Resources/Data/Common/etc/Materials/Common/SimpleShadowMat.mat",
    };
    [SerializeField]
    List<Material> m_commonMaterials = new List<Material>();        // 共通マテリアル



    /// <summary>
    /// Filled by LoadToc, with one path group per Start marker in the TOC file.
    /// </summary>
    [SerializeField]
    List<ChapterAssetList> m_tocData = new List<ChapterAssetList>();

    /// <summary>
    /// Common package bundles keyed by load phase; Dictionary.Add throws on a repeated key, so each
    /// phase can be stored once until the dictionary is cleared.
    /// </summary>
    [SerializeField]
    ChapterAssetBundles m_commonBundle = new ChapterAssetBundles();      // 現在ロード中

    /// <summary>
    /// Emptied by ChapterLeave, so the next chapter can add the same phase keys again.
    /// </summary>
    [SerializeField]
    ChapterAssetBundles m_curChapterBundle = new ChapterAssetBundles();      // 現在ロード中

    /// <summary>
    /// Pack description text: a line containing "//" starts the next pack and every other line is
    /// "size:path"; ReadPackagingInfo parses it.
    /// </summary>
    [SerializeField]
    TextAsset m_splitInfo;

    /// <summary>
    /// Names in the form PackNN.pak for packs with missing files; ScanBundleRoot fills the queue
    /// and DoDownLoad drains it.
    /// </summary>
    Queue<string> m_downloadQue = new Queue<string>();
    /// <summary>
    /// WriteBundle reads the two digits of this name to find which m_packedFileList entry describes
    /// the downloaded bytes.
    /// </summary>
    string m_curDownloadFilename = string.Empty;

    LoadPackageCompleatCB m_EndDownLoadCB;

    string m_downloadPath;
    /// <summary>
    /// Built on first read from the entry chosen by the current service plus the bundle version,
    /// then cached; service value 1 selects the first entry and 2 the second, and any other value
    /// falls outside the array.
    /// </summary>
    string downloadPath
    {
        get
        {
            if (string.IsNullOrEmpty(m_downloadPath)) {
                m_downloadPath = m_arrDownloadURL[(int)SystemManager.Instance.serviceMgr.currentService-1] + BundleDefine.Version;
            }
            return m_downloadPath;
        }
    }
    string[] m_arrDownloadURL =
    {
        "http://downloads.example/download/jalvizo/",		// ベンチャー環境
		"http://downloads.example/download/jalvizo/"			// VCP環境
    };

    /// <summary>
    /// One entry per pack in split-info order; the list index is the NN in PackNN.pak.
    /// </summary>
    List<PackFileInfo> m_packedFileList = new List<PackFileInfo>();

    // debug
    static bool m_analysisMode = false;

    /// <summary>
    /// Last progress shown, from 0 to 1, and the name of the file being loaded; the debug overlay
    /// in OnGUI draws both.
    /// </summary>
    float m_loadProgress;
    string m_loadFile;



    #region Property
    public bool packageMode { get { return m_packageMode; } }
    #endregion Property



    public static string bundleRoot
    {
        get
        {
            return m_bundelRoot;
        }
    }

    /// <summary>
    /// Read through System.IO from the project data folder by LoadToc, not through Resources.
    /// </summary>
    static string dataFullPath
    {
        get
        {
			return Application.dataPath + "/Resources/Data/";
        }
    }

    /// <summary>
    /// True while at least one pack is queued; right after ScanBundleRoot it tells whether
    /// CheckBundleDownLoad will show the download panel.
    /// </summary>
    public bool needDownload
    {
        get
        {
            if (m_downloadQue.Count == 0) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// In the editor bundles come from a build folder beside the project, and on a device from
    /// persistent data storage; both paths end with the bundle version. DontDestroyOnLoad keeps
    /// this object and its loaded bundles alive across scene changes.
    /// </summary>
    void Awake()
    {
        if (Application.isEditor) {
            m_bundelRoot = Application.dataPath + "/../AssetBundles/source/" + BundleDefine.Version + "Android/";
        }
        else {
            m_bundelRoot = Application.persistentDataPath + "/Animus.app/b01/" + BundleDefine.Version;
        }

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Set once a download run has started, so later calls to CheckBundleDownLoad return at once;
    /// nothing in this class resets it.
    /// </summary>
    bool m_downloadCheck = false;

    [SerializeField]
    FontPackLoader m_fontDataLoader = null;

    [SerializeField]
    ShareDataBundleLoader m_shareDataLoader = null;

    [SerializeField]
    UIDataBundleLoader m_uiDataLoader = null;

    [SerializeField]
    PcPackLoader m_pcPackLoader = null;

    [SerializeField]
    IconPackInfoLoader m_iconPackInfoLoader = null;

    [SerializeField]
    IconPackLoader m_iconPackLoader = null;

    [SerializeField]
    SceneDataLoader m_sceneDataLoader = null;

    [SerializeField]
    SceneLoader m_sceneLoader = null;

    public ShareDataBundleLoader shareDataLoader { get { return m_shareDataLoader; } }
    public UIDataBundleLoader uiDataLoader { get { return m_uiDataLoader; } }
    public PcPackLoader pcPackLoader { get { return m_pcPackLoader; } }
    public IconPackLoader iconPackLoader { get { return m_iconPackLoader; } }
    public SceneDataLoader sceneDataLoader { get { return m_sceneDataLoader; } }

    /// <summary>
    /// With package mode off nothing is scanned, so the queue stays empty and needDownload stays
    /// false.
    /// </summary>
    void Start()
    {
        if ( !packageMode ) return;
        ScanBundleRoot();
    }

    void Update()
    {
    }

    /// <summary>
    /// For example, 2 gives bundleRoot + "c2"; callers then append a one-letter phase suffix and
    /// ".bin".
    /// </summary>
    string GetPackageBasic( int packageBasicID )
    {
        return bundleRoot + m_packageBasicNames[packageBasicID];
    }

    /// <summary>
    /// The callback is stored before the chain starts, so the last step of the common chain can
    /// find it.
    /// </summary>
    public void OpenBundle( LoadPackageCompleatCB cb )
    {
        m_commonLoadCB = cb;
        StartLoadCommonPackage();
    }

    /// <summary>
    /// Lines containing seven slashes are markers. A marker that also contains "Start" opens a new
    /// group, other markers are skipped, and every other line is added to the current group, so the
    /// file needs a Start marker before its first path line. The list is cleared only after the
    /// file opens, so a missing file leaves earlier data in place.
    /// </summary>
    public void LoadToc()
    {
        string tocPath = dataFullPath + "Common/bundleList.toc";

        StreamReader fileReader = null;
        try
        {
            fileReader = File.OpenText( tocPath );

        }
        catch
        {
            DebugUtil.Error("Can't find TOC");
            return;
        }

        m_tocData.Clear();

        ChapterAssetList cl = null;

        while( !fileReader.EndOfStream )
        {
            string buff = fileReader.ReadLine();

            if( buff.IndexOf( "///////") >= 0 && buff.IndexOf("///////") != buff.Length )
            {
                if( buff.IndexOf( "Start" ) >= 0 && buff.IndexOf("Start") != buff.Length )
                {
                    cl = new ChapterAssetList();
                    m_tocData.Add( cl );

                }
            }
            else
            {
                cl.m_paths.Add( buff );
            }

        }

        fileReader.Close();
    }

    /// <summary>
    /// Polls the request once per frame until it leaves LOADING, and pushes progress to both UI
    /// bars only when it has grown by more than 0.01. The callback gets the WWW even after an
    /// error, so each callback checks the result itself. Afterwards the handle drops its WWW
    /// reference and a full garbage collection runs.
    /// </summary>
    IEnumerator LoadPackageByWWW(string packagePath, LoadPackageCompleatCB cb)
    {
        // For example, ".../Android/Pack03.pak" gives "Pack03.pak"; a path with no slash gives the
        // whole string, because LastIndexOf returns -1 and -1 + 1 = 0.
        int index = packagePath.LastIndexOf("/") + 1;
        m_loadFile = packagePath.Substring(index, packagePath.Length - index);

        m_loadProgress = 0f;

        WWWLoadHandle handle = WWWLoader.Instance.Load( packagePath );

        while (handle.state == WWWDownloadState.LOADING) {
            if (handle.www.progress > m_loadProgress + 0.01f) {
                m_loadProgress = handle.www.progress;
                GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
                GlobalUIManager.instance.DownloadProgress.downloadProgress = m_loadProgress;
            }
            yield return new WaitForEndOfFrame();
        }
        m_loadProgress = 1f;

        if ( handle.error != null ) {
            DebugUtil.Log( handle.error );
            DebugUtil.Warning("package Load falied");
        }
        else {
            DebugUtil.Log("LoadPackage: package Load OK :packagePath = " + packagePath);
        }

        if ( cb != null ) {
			cb( handle.www );
        }
        else {
            DebugUtil.Warning("cb is ani more");
        }
        handle.www = null;

        System.GC.Collect();
    }
    /// <summary>
    /// Same polling as LoadPackageByWWW for a local bundle file, but only the loading bar is
    /// updated, the callback receives the handle's asset, and the handle is left as it is.
    /// </summary>
    IEnumerator LoadPackageFromFile(string packagePath, LoadPackageFromFileCompleatCB cb)
    {
        int index = packagePath.LastIndexOf("/") + 1;
        m_loadFile = packagePath.Substring(index, packagePath.Length - index);

        m_loadProgress = 0f;

        BundleDownloadHandle handle = WWWLoader.Instance.LoadBundleFromFileAsync( packagePath );

        while (handle.state == WWWDownloadState.LOADING) {
            if (handle.progress > m_loadProgress + 0.01f) {
                m_loadProgress = handle.progress;
                GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
            }
            yield return new WaitForEndOfFrame();
        }
        m_loadProgress = 1f;

        if ( handle.error != null ) {
            DebugUtil.Log( handle.error );
            DebugUtil.Warning("package Load falied");
        }
        else {
            DebugUtil.Log("LoadPackage: package Load OK :packagePath = " + packagePath);
        }

        if ( cb != null ) {
			cb( handle.asset );
        }
        else {
            DebugUtil.Warning("cb is ani more");
        }

    }

    /// <summary>
    /// First link of the common chain: font info, share data, icon pack info, NPC pack info, shared
    /// UI, PC common data, then OnPcCommonLoadEnd.
    /// </summary>
    public void StartLoadCommonPackage()
    {
        GlobalUIManager.instance.LoadingProgress.Progress = 0f;
        m_fontDataLoader.LoadFontDataInfo( OnFontDataLoadEnd );
    }

    void OnFontDataLoadEnd()
    {
        // The progress bar steps to 0.1 after fonts, 0.4 after share data, 0.6 after shared UI and
        // 1 at the end.
        m_loadProgress = 0.1f;
        GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
        GlobalUIManager.instance.DownloadProgress.downloadProgress = m_loadProgress;
        m_shareDataLoader.LoadShareData( OnShareDataLoadEnd );
    }

    /// <summary>
    /// Each call stores the finished bundle under the current phase, advances the phase and starts
    /// the next common file: textures, materials (m), animation (a), sound (s), XML (x), models
    /// (f), then chars (p), which goes to CommonPackageLoadCompleatLast instead. Progress is k/7,
    /// where k is the number of finished files; after materials it is 2/7, about 0.29. A phase not
    /// handled in the switch stores its bundle and starts nothing.
    /// </summary>
    void CommonPackageLoadCompleatCB( WWW d )
    {
        if ( d.assetBundle != null ) {
            m_commonBundle.m_bundles.Add( m_loadPhase, d.assetBundle );
        }

        switch ( m_loadPhase ) {
            case SCENE_BUNDLE_INFO_PHASE.TEXTURES: {
                DebugUtil.Log("Common Texture Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;

                string path = GetPackageBasic( 0 ) + "m.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatCB ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 1.0f / 7;
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.MATRIALS: {
                DebugUtil.Log("Common Material Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.ANIMATION;

                string path = GetPackageBasic( 0 ) + "a.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatCB ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 2.0f / 7;
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.ANIMATION: {
                DebugUtil.Log("Common Animation Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.SOUND;

                string path = GetPackageBasic( 0 ) + "s.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatCB ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 3.0f / 7;
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.SOUND: {
                DebugUtil.Log("Common Sound Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.XML;

                string path = GetPackageBasic( 0 ) + "x.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatCB ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 4.0f / 7;
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.XML: {
                DebugUtil.Log("Common XML Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.MODELS;

                string path = GetPackageBasic( 0 ) + "f.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatCB ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 5.0f / 7;
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.MODELS: {
                DebugUtil.Log("Common Model Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.CHARS;

                string path = GetPackageBasic( 0 ) + "p.bin";
                StartCoroutine( LoadPackageByWWW( path, CommonPackageLoadCompleatLast ) );
                GlobalUIManager.instance.LoadingProgress.Progress = 6.0f / 7;
            }
            break;
        }

    }

    /// <summary>
    /// Shader.Find with the material's own shader name swaps in the shader instance available at
    /// runtime. A path that loads nothing logs an error, the shader access then throws and is
    /// caught, and null is still added, which keeps list positions aligned with the path arrays.
    /// </summary>
    void LoadCommonResource()
    {
        // PC用マテリアル
        Material mat = null;

        m_defaultMaterials.Clear();
        foreach ( var path in m_defaultMaterialsPaths ) {
            mat = (Material)LoadResource<Material>( SCENE_BUNDLE_INFO_PHASE.MATRIALS, path );
            if ( mat == null ) {
                DebugUtil.Error("path is invalid : " + path);
            }
            try {
                mat.shader = Shader.Find( mat.shader.name );
            }
            catch {
                DebugUtil.Error( "mat = " + mat + ", path = " + path );
            }
            m_defaultMaterials.Add( mat );
        }


        // 共通マテリアル
        m_commonMaterials.Clear();
        foreach ( var path in m_commonMaterialsPath ) {
            mat = (Material)LoadResource<Material>( SCENE_BUNDLE_INFO_PHASE.MATRIALS, path );
            if ( mat == null ) {
                DebugUtil.Error("path is invalid : " + path);
            }
            try {
                mat.shader = Shader.Find( mat.shader.name );
            }
            catch {
                DebugUtil.Error( "mat = " + mat + ", path = " + path );
            }
            m_commonMaterials.Add( mat );
        }
    }

    /// <summary>
    /// By this point the previous callback has advanced the phase to CHARS, so the last bundle is
    /// stored under that key. The common materials are then loaded, the bar is set to 1, and the
    /// WWW goes to the OpenBundle callback.
    /// </summary>
    void CommonPackageLoadCompleatLast( WWW d )
    {
        DebugUtil.Log("CommonPackageLoadCompleatLast is called!");

        if ( d.assetBundle != null ) {
            DebugUtil.Log("CommonPackageLoadCompleatLast: phase = " + m_loadPhase);
            m_commonBundle.m_bundles.Add( m_loadPhase, d.assetBundle );
        }

        LoadCommonResource();

        GlobalUIManager.instance.LoadingProgress.Progress = 1;

        DebugUtil.Log("CommonLoad Compleat");

        if ( m_commonLoadCB != null ) {
            m_commonLoadCB(d);
        }

    }

    void OnShareDataLoadEnd()
    {
        m_loadProgress = 0.4f;
        GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
        GlobalUIManager.instance.DownloadProgress.downloadProgress = m_loadProgress;
        m_iconPackInfoLoader.LoadIconPackInfo( OnIconPackInfoLoadEnd );
    }
    /// <summary>
    /// Moves straight from icon info to NPC info, with no progress update in between.
    /// </summary>
    void OnIconPackInfoLoadEnd()
    {
        m_sceneDataLoader.LoadNpcPackInfo( OnNpcPackInfoEnd );
    }

    void OnNpcPackInfoEnd()
    {
        m_uiDataLoader.LoadShareUI( OnShareUILoadEnd );
    }
    void OnShareUILoadEnd()
    {
        m_loadProgress = 0.6f;
        GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
        GlobalUIManager.instance.DownloadProgress.downloadProgress = m_loadProgress;
        m_pcPackLoader.LoadPcCommonData( OnPcCommonLoadEnd );
    }

    /// <summary>
    /// End of the common chain; the callback gets null because no WWW belongs to this chain.
    /// </summary>
    void OnPcCommonLoadEnd()
    {
        m_loadProgress = 1f;
        GlobalUIManager.instance.LoadingProgress.Progress = m_loadProgress;
        GlobalUIManager.instance.DownloadProgress.downloadProgress = m_loadProgress;
        if ( m_commonLoadCB != null ) {
            m_commonLoadCB(null);
        }
    }

    /// <summary>
    /// For chapter 0 or less, the scene name picks the UI pack. A name not in the list keeps
    /// ui_share, and "03_Loading" skips UI and data loading and goes straight to the scene loader.
    /// Any chapter above 0 uses the mission UI pack. After the UI pack the chain runs through the
    /// chapter data list, scene info and scene data before SceneDataLoadEnd; cb is stored here, but
    /// only ChapterPackageLoadCompleatLast calls it.
    /// </summary>
    public void StartLoadChapterPackage( int chapterNum, string sceneName, LoadPackageCompleatCB cb )
    {
        m_curChapterIndex = chapterNum;
        Debug.Log("StartLoadChapterPackage: m_curChapterInde = " + m_curChapterIndex);
        m_curSceneName = sceneName;
        m_chapterLoadCB = cb;

        UI_PACK_INDEX uiPackIndex = UI_PACK_INDEX.ui_share;

        // チュートリアル
        if ( m_curChapterIndex <= 0 ) {
            switch( sceneName ) {
            case "02_CharSelectAndCreate":
                uiPackIndex = UI_PACK_INDEX.ui_02select;
                break;
            case "04_Town":
                uiPackIndex = UI_PACK_INDEX.ui_04town;
                break;
            case "04_Town_2":
                uiPackIndex = UI_PACK_INDEX.ui_04town;
                break;
            case "Jalvizo_chapter4_tutorial":
                uiPackIndex = UI_PACK_INDEX.ui_05tutorial;
                break;
            case "06_Arena":
                uiPackIndex = UI_PACK_INDEX.ui_06arena;
                break;
            case "05_Mission":
                uiPackIndex = UI_PACK_INDEX.ui_05mission;
                break;
            case "07_BossEvent":
                uiPackIndex = UI_PACK_INDEX.ui_05mission;
                break;
            case "03_Loading": // スキップ
                SceneDataLoadEnd();
                return;
            }
        }
        else {

            switch( sceneName ) {
            default:
                uiPackIndex =  UI_PACK_INDEX.ui_05mission;
                break;
            }

        }

        m_uiDataLoader.LoadSceneUI( uiPackIndex, OnSceneUILoadEnd );

    }

    void OnSceneUILoadEnd()
    {
        m_sceneDataLoader.LoadChapterDataList( m_curChapterIndex, OnChapterDataListLoadEnd );
    }

    void OnChapterDataListLoadEnd()
    {
        string path = "Assets/Resources/Xml/Text/Sceneinfo/" + m_curSceneName + ".txt";
        m_sceneDataLoader.LoadSceneInfo( m_curChapterIndex, m_curSceneName, OnSceneInfoLoadEnd );
    }

    void OnSceneInfoLoadEnd()
    {
        m_sceneDataLoader.StartLoadSceneData( m_curChapterIndex, SceneDataLoadEnd );
    }


    /// <summary>
    /// Last link of the chapter chain; it passes the chapter and scene name to the scene loader.
    /// </summary>
    void SceneDataLoadEnd()
    {
        m_sceneLoader.StartSceneLoad( m_curChapterIndex, m_curSceneName );
    }

    /// <summary>
    /// Same phase order and suffixes as the common chain but with the chapter prefix; for example,
    /// once chapter 3 textures finish, bundleRoot + "c3m.bin" loads next. This chain does not
    /// update the progress bar, and its chars file goes to ChapterPackageLoadCompleatLast.
    /// </summary>
    void ChapterPackageLoadCompleatCB( WWW d )
    {
        DebugUtil.Log("ChapterPackageLoadCompleatCB is called : " + d.assetBundle.name + ", count = " + m_curChapterBundle.m_bundles.Count );

        if ( d.assetBundle != null ) {
            m_curChapterBundle.m_bundles.Add( m_loadPhase, d.assetBundle );
        }

        switch ( m_loadPhase ) {
            case SCENE_BUNDLE_INFO_PHASE.TEXTURES: {
                DebugUtil.Log("Chapter Texture Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;

                string path = GetPackageBasic( m_curChapterIndex ) + "m.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatCB ) );
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.MATRIALS: {
                DebugUtil.Log("Chapter Material Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.ANIMATION;

                string path = GetPackageBasic( m_curChapterIndex ) + "a.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatCB ) );
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.ANIMATION: {
                DebugUtil.Log("Chapter Animation Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.SOUND;

                string path = GetPackageBasic( m_curChapterIndex ) + "s.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatCB ) );
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.SOUND: {
                DebugUtil.Log("Chapter Sound Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.XML;

                string path = GetPackageBasic( m_curChapterIndex ) + "x.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatCB ) );
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.XML: {
                DebugUtil.Log("Chapter XML Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.MODELS;

                string path = GetPackageBasic( m_curChapterIndex ) + "f.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatCB ) );
            }
            break;
            case SCENE_BUNDLE_INFO_PHASE.MODELS: {
                DebugUtil.Log("Chapter Model Load OK ");
                m_loadPhase = SCENE_BUNDLE_INFO_PHASE.CHARS;

                string path = GetPackageBasic( m_curChapterIndex ) + "p.bin";
                StartCoroutine( LoadPackageByWWW( path, ChapterPackageLoadCompleatLast ) );
            }
            break;
        }

    }

    void ChapterPackageLoadCompleatLast( WWW d )
    {
        DebugUtil.Log("ChapterPackageLoadCompleatLast is called ");

        if ( d.assetBundle != null ) {
            DebugUtil.Log("ChapterPackageLoadCompleatLast: phase = " + m_loadPhase);
            m_curChapterBundle.m_bundles.Add( m_loadPhase, d.assetBundle );
        }

        // Called without a null check, so StartLoadChapterPackage must have stored a callback
        // first.
        m_chapterLoadCB( null );

    }

    /// <summary>
    /// Searches shared data, then UI, then scene items for the given phase; the first source that
    /// reports the path wins. An unknown path logs a warning and returns null, and the "as T" cast
    /// also gives null when the object found is not a T.
    /// </summary>
    public T LoadResource< T >( SCENE_BUNDLE_INFO_PHASE phase, string path ) where T : UnityEngine.Object
    {
        UnityEngine.Object res = null;


        if ( m_shareDataLoader.m_shareDataBundle.Contains( path ) ) {
            res = m_shareDataLoader.m_shareDataBundle.Load( path, typeof(T) );
        }
        else if ( m_uiDataLoader.Contains( path ) ) {
			res = m_uiDataLoader.LoadResource( path, typeof(T) );
        }
        else if( m_sceneDataLoader.sceneItemLoader.Contains( phase, path ) ) {
            res = m_sceneDataLoader.sceneItemLoader.LoadResource( phase, path );
        }
        else {
            Debug.LogWarning( "LoadResource: can't find! path = " + path );
            res = null;
        }

        return res as T;

    }

    public void LoadPcData( string path, PcDataLoadCompleatCB cb )
    {

        m_pcPackLoader.LoadPcData( path, cb );

    }

    public void LoadIconData( string path , IconDataLoadCompleatCB cb )
    {
        m_iconPackLoader.LoadIconData( path, cb );
    }

    /// <summary>
    /// Unload(false) releases each chapter bundle but keeps objects already loaded from it;
    /// clearing the dictionary afterwards lets the next chapter add the same phase keys. Common
    /// bundles stay loaded.
    /// </summary>
    public void ChapterLeave()
    {

        Dictionary< SCENE_BUNDLE_INFO_PHASE, AssetBundle >.Enumerator enu = m_curChapterBundle.m_bundles.GetEnumerator();

        while ( enu.MoveNext() ) {
            DebugUtil.Log( "ChapterLeave 1 start" );
            enu.Current.Value.Unload( false );
            DebugUtil.Log( "ChapterLeave 1 End" );
        }

        m_curChapterBundle.m_bundles.Clear();

        m_pcPackLoader.SceneLeave();
        m_uiDataLoader.SceneLeave();
        m_sceneDataLoader.SceneLeave();
        m_sceneLoader.SceneLeave();

    }

    /// <summary>
    /// On top of ChapterLeave, this clears the shared-data and font loaders; the common bundle
    /// dictionary is left untouched.
    /// </summary>
    public void MoveToLogin()
    {
        ChapterLeave();
        m_shareDataLoader.Clear();
        m_fontDataLoader.Clear();
    }

    void OnApplicationQuit()
    {
        // Both dictionaries are unloaded with Unload(false) and cleared on quit.
        Dictionary< SCENE_BUNDLE_INFO_PHASE, AssetBundle >.Enumerator enu = m_commonBundle.m_bundles.GetEnumerator();

        while ( enu.MoveNext() ) {
            enu.Current.Value.Unload( false );
        }

        m_commonBundle.m_bundles.Clear();

        enu = m_curChapterBundle.m_bundles.GetEnumerator();

        while ( enu.MoveNext() ) {
            enu.Current.Value.Unload( false );
        }

        m_curChapterBundle.m_bundles.Clear();

    }

    /// <summary>
    /// Creates bundleRoot if it is missing and rebuilds the queue from split-info. Pack i is queued
    /// once, as soon as one of its files is missing; for i = 3 the name is "Pack03.pak".
    /// ReadPackagingInfo appends to m_packedFileList without clearing it.
    /// </summary>
    public void ScanBundleRoot()
    {
        Directory.CreateDirectory(bundleRoot);

        m_downloadQue.Clear();

        ReadPackagingInfo( ref m_packedFileList );

        PackFileInfo packInfo = null;
        for (int i = 0; i < m_packedFileList.Count; i++) {
            packInfo = m_packedFileList[i];
            foreach (PackDataInfo info in packInfo.m_dataList) {
                if (File.Exists(bundleRoot + info.m_path) == false) {
                    // The {0:00} format pads to two digits (7 gives "07"), which WriteBundle later
                    // parses back.
                    string pakname = "Pack" + string.Format("{0:00}", i) + ".pak";
                    DebugUtil.Log("need download : " + pakname);
                    m_downloadQue.Enqueue( pakname );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Splitting on both '\r' and '\n' leaves empty strings between CRLF pairs, and these are
    /// skipped. A "//" line closes the current pack and opens a new one, and the final pack is
    /// added after the loop. Data lines need a "//" line before them; "2048:c1/x.bin" gives size
    /// 2048 and path c1/x.bin, backslashes become forward slashes, and text after a second colon is
    /// dropped.
    /// </summary>
    void ReadPackagingInfo(ref List<PackFileInfo> resultFileList)
    {

        string sizeList = m_splitInfo.text;

        char[] sep = {'\r', '\n'};

        string[] infoSeparta = sizeList.Split(sep);

        string endStr = "//";

        PackFileInfo fileInfo = null;
        foreach (string info in infoSeparta) {
            if (string.IsNullOrEmpty(info))
                continue;
            if (info.Contains(endStr)) {
                if (fileInfo != null)
                    resultFileList.Add(fileInfo);
                fileInfo = new PackFileInfo();
            }
            else {
                string[] dataBlock = info.Split(new char[]{':'});
                PackDataInfo dataInfo = new PackDataInfo();
                dataInfo.m_size = int.Parse(dataBlock[0]);
                dataInfo.m_path = dataBlock[1].Replace("\\", "/");
                fileInfo.m_dataList.Add(dataInfo);
            }
        }

        if (fileInfo != null)
            resultFileList.Add(fileInfo);
    }

    /// <summary>
    /// With an empty queue the callback runs at once and the flag stays unset. Otherwise the panel
    /// shows the file count with a counter that starts at 1 and goes up after each finished file,
    /// the first download starts, and the flag blocks later calls.
    /// </summary>
    public void CheckBundleDownLoad( LoadPackageCompleatCB cb )
    {
        if ( m_downloadCheck == true ) return;

        m_EndDownLoadCB = cb;

        if ( m_downloadQue.Count == 0 ) {
            // ダウンロードすべきものがなかった
            OnBundleDownLoadEnd();
            return;
        }

        GlobalUIManager.instance.DownloadProgress.fileMax = m_downloadQue.Count;
        GlobalUIManager.instance.DownloadProgress.fileDownloaded = 1;
        GlobalUIManager.instance.DownloadProgress.ShowPanel();

        DoDownLoad();

        m_downloadCheck = true;
    }


    /// <summary>
    /// Dequeue throws on an empty queue, so this runs only while a pack is queued. The URL is base
    /// plus version, then the platform folder, then the pack name. Whether packs remain after this
    /// one picks the callback: OnBundleDownLoad continues the run and OnBundleDownLoadLast ends it.
    /// </summary>
    public void DoDownLoad()
    {
        m_curDownloadFilename = m_downloadQue.Dequeue();

        string actualDownloadPath = downloadPath;
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            actualDownloadPath += "iPhone/";
        }
        else {
            actualDownloadPath += "Android/";
        }
        actualDownloadPath += m_curDownloadFilename;

        if ( m_downloadQue.Count != 0 ) {
            StartCoroutine( LoadPackageByWWW(	actualDownloadPath, OnBundleDownLoad ) );
        }
        else {
            StartCoroutine( LoadPackageByWWW(	actualDownloadPath, OnBundleDownLoadLast ) );
        }

    }

    void OnBundleDownLoad( WWW d )
    {
        StartCoroutine( OnBundleDownload_co( d ) );
    }
    /// <summary>
    /// A null or failed download is not written but still counts, and the run moves on. The write
    /// finishes before the WWW is disposed and the next download starts, so m_curDownloadFilename
    /// still names this pack during WriteBundle.
    /// </summary>
    IEnumerator OnBundleDownload_co( WWW d )
    {
        if ( d != null && d.error == null ) {
            yield return StartCoroutine( WriteBundle( d.bytes ) );
            d.Dispose();
        }
        GlobalUIManager.instance.DownloadProgress.fileDownloaded++;

        DoDownLoad();
    }
    public void OnBundleDownLoadLast( WWW d )
    {
        StartCoroutine( OnBundleDownloadLast_co( d ) );
    }
    IEnumerator OnBundleDownloadLast_co( WWW d )
    {
        if ( d != null && d.error == null ) {
            yield return StartCoroutine( WriteBundle( d.bytes ) );
            d.Dispose();
        }
        GlobalUIManager.instance.DownloadProgress.fileDownloaded++;

        OnBundleDownLoadEnd();
    }

    /// <summary>
    /// Each pack skips its first 1024 bytes, then holds its files back to back in split-info order;
    /// with sizes 100 and 200, the first file is read from offset 1024 for 100 bytes and the second
    /// from 1124 for 200. Each file is written with FileMode.Create, and the coroutine yields one
    /// frame per file.
    /// </summary>
    IEnumerator WriteBundle(byte[] bytes)
    {
        if (bytes == null) {
            DebugUtil.Warning("WriteBundle : no byte");
            yield break;
        }


        //the list of the pack being written (PackNN.pak)
        int index = int.Parse( m_curDownloadFilename.Substring( 4, 2 ) );
        Debug.Log("index = " + index);
        // "Pack03.pak" gives Substring(4, 2) = "03", so entry 3.
        List<PackDataInfo> dataList = m_packedFileList[index].m_dataList;

        int readOffset = 1024;
        foreach (PackDataInfo dataInfo in dataList) {
            string fullpath = bundleRoot + dataInfo.m_path;

            if (dataInfo.m_path.Contains("/")) {
                string dir = BaseFileSystemUtil.GetDirectory(fullpath);
                Directory.CreateDirectory(dir);
            }
            BaseFileSystemUtil.WriteAllBytesOffset(fullpath, bytes, new WirteStateUpdateCB(this.WirteStateUpdateCB), FileMode.Create, readOffset, dataInfo.m_size);

            readOffset += dataInfo.m_size;
            yield return null;
        }

    }

    /// <summary>
    /// Passed as the write progress callback; the body ignores the value.
    /// </summary>
    public void WirteStateUpdateCB(float progress)
    {
    }

    /// <summary>
    /// Reached both with and without downloads; the stored callback is called without a null check
    /// and gets null.
    /// </summary>
    public void OnBundleDownLoadEnd()
    {
        DebugUtil.Log("OnBundleDownLoadEnd");
        GlobalUIManager.instance.DownloadProgress.HidePanel();
        m_EndDownLoadCB( null );
    }

    // ここからデバッグ用
    public static void ResetShader( GameObject rGO ) {
		// Looks up each shared material's shader again by name for every renderer under rGO;
		// because these are shared materials, every object using them is affected.
		Renderer[] rends = rGO.GetComponentsInChildren<Renderer>();

		foreach ( Renderer rend in rends ) {
			foreach ( Material mat in rend.sharedMaterials ) {
				mat.shader = Shader.Find( mat.shader.name );
			}
		}
	}






    /// <summary>
    /// Debug overlay at the top right, 200 px wide, shown only when UI is on, in a debug build and
    /// while the component is enabled. Rows are 20 px: the labels sit at y 40 and 60, one row is
    /// left blank, and the two memory sizes sit at 100 and 120.
    /// </summary>
    void OnGUI()
    {
        if (SystemManager.Instance.showUI == false)
            return;

        if ( !Debug.isDebugBuild ) return;

        if ( !enabled ) return;

        List<string> info = new List<string>();

        info.Add("Loading data : " + m_loadFile);
        info.Add("Progress : " + (m_loadProgress*100f).ToString());

        float width = 200;
        float height = 20;
        float step = height;
		float start = height * 2;

        float dy = start;

        foreach(var str in info) {
            GUI.Label(new Rect(Screen.width - width, dy, width, height), str);
            dy += step;
        }

		// Max Memory
		string text = "graphics Memory = " + SystemInfo.graphicsMemorySize;
		dy += step;
		GUI.TextArea(new Rect(Screen.width - width, dy, width, height), text);

		text = "system Memory = " + SystemInfo.systemMemorySize;
		dy += step;
		GUI.TextArea(new Rect(Screen.width - width, dy, width, height), text);

    }

}
