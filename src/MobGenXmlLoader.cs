/*
 * Loads mob generation data but stores none of it itself. The parameterless Load override does
 * nothing, so loading has to go through the two-delegate Load. That overload stores callbacks
 * which MobGenXmlLoaderHandler calls while parsing, once per Wave and once per Mob_Info. The
 * source is a bundled local TextAsset, a package bundle, or a download.
 */
using UnityEngine;
using Mono.Xml;

// -----------------------------------------------------------------
public class MobGenXmlLoader : BaseXmlLoader<MobGenXmlLoaderHandler>
{
    [SerializeField]
    private TextAsset m_xml_easy = null;
    /// <summary>
    /// Both delegates must be set before parsing begins, because the handler calls them directly as
    /// elements close.
    /// </summary>
    public MobGenRecordRegistWaveDelegate m_registWaveDelegate = null;
    public MobIDRegistDelegate m_IDRegistDelegate = null;
    // -----------------------------------------------------------------
    public MobGenXmlLoader()
    {
    }
    // -----------------------------------------------------------------
    private TextAsset xmlData
    {
        get
        {
            return this.m_xml_easy;
        }
    }
    // -----------------------------------------------------------------
    public override void Load()
    {
    }
    // -----------------------------------------------------------------
    public void Load(MobGenRecordRegistWaveDelegate registWaveDelegate, MobIDRegistDelegate IDRegistDelegate)
    {
        // The delegates are stored before any parse starts because the local path parses right
        // away and fires them during ProcessXML.
        this.m_registWaveDelegate = registWaveDelegate;
        this.m_IDRegistDelegate = IDRegistDelegate;
        // A bundled local TextAsset is used only outside package mode, which reads the table from
        // its bundle; otherwise the data is downloaded by a coroutine.
        if (this.m_LocalFile && !SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            // Here parsing happens synchronously, before Load returns. The other two branches
            // finish later, inside their coroutines.
            this.ProcessXML(this.xmlData.text);
        }
        else if (SystemManager.Instance.bundleLoadSystem.packageMode)
        {
            base.StartCoroutine(this.GetXMLFromBundle(this.dataBundlePath));
        }
        else
        {
            base.StartCoroutine(this.GetXML(this.dataRoot + this.dataURL));
        }
        // After this line xmlData is null, so the local text can be parsed by a single Load call
        // only.
        this.m_xml_easy = null;
    }
    // -----------------------------------------------------------------
    public override void ClearAllData()
    {
    }
}
