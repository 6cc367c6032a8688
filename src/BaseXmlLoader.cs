using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Mono.Xml;

/// <summary>
/// Non-generic base so loaders can be held and driven without knowing their handler type.
/// </summary>
public class XmlFilter : MonoBehaviour
{
    public virtual void Load()
    {
    }

    public virtual void LoadForLanguageChange()
    {
    }

    public virtual void ClearAllData()
    {
        // Only warns; subclasses that reload on a language change must override this to avoid
        // duplicate-key errors.
        DebugUtil.Warning("ClearAllData not overrided : " + GetType().Name);
    }
}

/**
 * @brief    기본 XMLLoader
 * @details  상속받아 XML 로딩
 */
public class BaseXmlLoader<HandlerT> : XmlFilter, IBaseXmlLoader where HandlerT : BaseXmlHandler, new()
{
    protected TextAsset m_dataText;
    [SerializeField]
    protected bool m_LocalFile = true;
    [SerializeField]
    protected bool m_loadAtInit = true;

    /// <summary> STB DB의 languageCode 별로 분리된 데이터일 때 </summary>
    [SerializeField]
    private string m_dataURL;

    /// <summary> STB DB에 다국어가 존재하는가?  </summary>
    [SerializeField]
    protected bool m_multiLangSupport;

    /// <summary> Xml에 Big Mouth 코드 문자열이 존재할 때 </summary>
    [SerializeField]
    protected bool m_supportBigMouth;

    [SerializeField]
    private bool m_waitForDBPreload = false;

    /// <summary> For reserving string. To prevent GC, don't free this. </summary>
    private string m_bundlePath = null;

    protected XML_LOAD_STATE m_loadState;   ///< XML 로딩 상태를 나타낸다.

    protected HandlerT m_Handler;   ///< 읽기 전용 클래스, Load 하고 xml에서 데이터를 읽는 역할.

    ///<summary>
    /// default 생성자
    ///<summary>
    public BaseXmlLoader()
    {
    }

    /// <summary>
    /// 자신의 다음 로딩을 처리하기 위한 delegate member..
    /// </summary>
    public XmlLoadCompleteCB m_afterLoadCB;

    protected string dataURL
    {
        get
        {
            string suffix = string.Empty;
            if (m_multiLangSupport)
                suffix = SystemManager.Instance.multiLanguage.fileSuffix;
            // With multi-language on, the language suffix is appended to the configured name, e.g.
            // "quest" plus "_en" gives "quest_en".
            return m_dataURL + suffix;
        }
    }

    protected string dataRoot
    {
        get
        {
            return (Application.dataPath + "/Resources/");
        }
    }

    protected string dataBundlePath
    {
        get
        {
            // The path is built once and cached until a language change clears it, so it uses the
            // suffix that was current on first access after that.
            if (m_bundlePath == null)
            {
                m_bundlePath = dataURL;
                int extLoc = m_bundlePath.IndexOf(".xml");
                // IndexOf never returns a value at or beyond Length, so only the "not found" case
                // adds the extension.
                if (extLoc < 0 || extLoc >= m_bundlePath.Length)
                {
                    m_bundlePath += ".xml";
                }
                FileSystemUtil.MakeBundlePath(ref m_bundlePath);
            }

            return m_bundlePath;
        }
    }

    protected virtual bool IsEncoded
    {
        get { return false; }
    }


    public XML_LOAD_STATE loadState
    {
        get { return m_loadState; }
    }

    ///<summary>
    /// 유니티 엔진 제공함수.
    /// 유니티 Awake시점에 XML 파일을 로드 한다.
    ///<summary>
    void Awake()
    {
        m_Handler = new HandlerT();

        // Donwload와 파싱은 별도. 파싱이 되어야 데이터 변환 가능해진다.
        if (false == SystemManager.Instance.bundleLoadSystem.packageMode
            || SceneController.Instance.cursceneid == SCENE_ID.Mission)
        {
            // The BEGIN check prevents a second load when the component is already loading or
            // loaded.
            if (m_loadAtInit && XML_LOAD_STATE.BEGIN == m_loadState)
            {
                Load();
            }
        }
    }

    #region GLOBAL

    public override void Load()
    {
        if (m_LocalFile && false == SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            m_loadState = XML_LOAD_STATE.LOADING;
            m_dataText = FileSystemUtil.Load(dataURL) as TextAsset;
            ProcessXML_WaitForDBLoad(m_dataText.text);
        }
        else if (SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            m_loadState = XML_LOAD_STATE.LOADING;
            StartCoroutine(GetXMLFromBundle(dataBundlePath));
        }
        else
        {
            // This path leaves m_loadState unchanged until the download has been processed.
            StartCoroutine(GetXML(dataRoot + dataURL + ".xml"));
        }

        // 로딩이 끝난 후 load text를 해제.
        m_dataText = null;
    }

    public override void LoadForLanguageChange()
    {
        // Only language-dependent tables are cleared and reloaded.
        if (m_multiLangSupport || m_supportBigMouth)
        {
            this.ClearAllData();
            m_bundlePath = null;
            this.Load();
        }
    }

    public IEnumerator GetXMLFromBundle(string szPath)
    {
        // Waits one frame end before reading the bundle.
        yield return new WaitForEndOfFrame();

        TextAsset textObj = SystemManager.Instance.bundleLoadSystem.LoadResource<TextAsset>(SCENE_BUNDLE_INFO_PHASE.XML, szPath) as TextAsset;
        if (textObj == null)
        {
            Debug.LogError("GetXMLFromBundle: can't find file : " + szPath);
            yield break;
        }

        string szXml = textObj.text;

        GetDecode(ref szXml);

        ProcessXML_WaitForDBLoad(szXml);
    }

    public IEnumerator GetXML(string szPath)
    {
        XMLDownloadHandle handle = XmlLoader.Instance.Download(szPath);
        // Polls until the download leaves the NONE state; there is no timeout.
        while (handle.state == WWWDownloadState.NONE)
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log(handle.state.ToString());

        // On error, the coroutine stops and the state stays LOADING.
        if (handle.error != null)
        {
            Debug.LogError(handle.error);
            yield break;
        }

        GetDecode(ref handle.szXML);

        ProcessXML_WaitForDBLoad(handle.szXML);
    }

    protected string GetEncode(string szString)
    {
        if (IsEncoded)
        {
        }
        return szString;
    }

    protected void GetDecode(ref string szString)
    {
        if (IsEncoded)
        {
        }
    }

    #endregion GLOBAL

    private void ProcessXML_WaitForDBLoad(string szXml)
    {
        StartCoroutine(ProcessXML_WaitForDBLoad_co(szXml));
    }

    private IEnumerator ProcessXML_WaitForDBLoad_co(string szXml)
    {
        // When set, parsing waits for the DB connection and, if in use, the translation service,
        // so that text codes can be resolved.
        if (m_waitForDBPreload)
        {
            // default DB가 connect 될 때까지 기다림.
            while (!DefaultDBAccessor.Instance.IsConnected())
                yield return null;

            // DB Connect 후 multiLang Connect를 기다림. (디비 페이징 대기)
            MultiLangSupport multiLang = SystemManager.Instance.multiLanguage;
            if (multiLang.usingBigMouth)
            {
                DebugUtil.Warning("BigMouth check");
                while (!IntroSceneMain.bigMouthConnectOK || (!multiLang.bigMouthConnected))
                    yield return null;

                DebugUtil.Warning("BigMouth check success");
                // A fixed 3-second pause is added after the translation service reports connected.
                yield return new WaitForSeconds(3f);
            }
            yield return null;
        }

        ProcessXML(szXml);

        // LOADED is set only after parsing and the after-load callback have both finished.
        m_loadState = XML_LOAD_STATE.LOADED;
    }

    protected virtual void ProcessXML(string szXml)
    {
        // The owner is assigned before parsing, because handlers cast m_Owner inside their
        // callbacks.
        m_Handler.m_Owner = this;
        m_Handler.LoadXml(szXml);

        AffterProcXML();
    }

    protected virtual void AffterProcXML()
    {
        if (m_afterLoadCB != null)
        {
            m_afterLoadCB();
        }
    }

}
