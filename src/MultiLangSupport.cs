/*
 * Picks the client language along with the font, materials and auto-scale setting that go with it.
 * Init runs lazily from Awake and from the property getters. On the first non-editor load it
 * derives the build language from the device country code, then reads the saved language with the
 * build language as fallback and looks up the per-language entries. ChangeLanguage saves a new
 * choice and can apply it at once by reinitialising, reopening the database and reloading texts,
 * after which LanguageChanged listeners run.
 */
using UnityEngine;

public class MultiLangSupport : MonoBehaviour, IUIFontBank
{
	public delegate void LanguageChangeCB();
	public event LanguageChangeCB LanguageChanged;

	[System.Serializable]
	private class LanguageFont
	{
		public LOCALIZATION_CLIENT_TYPE language;
		public TextAsset font;
		public Material material;
		public Material glowMaterial;
	}

	[System.Serializable]
	public class AutoScaleSetting
	{
		public LOCALIZATION_CLIENT_TYPE language;
		public float ItemName = 1.0f;
	}

	const string c_key_curLang = "language";
	/// <summary>
	/// isDefaultLanguage compares the current language against this value.
	/// </summary>
	const LOCALIZATION_CLIENT_TYPE c_defaultLang = LOCALIZATION_CLIENT_TYPE.Korean;

	/// <summary>
	/// 빌드 당시 언어(디바이스 언어따라 다를 수 있음)
	/// </summary>
	[SerializeField]
	LOCALIZATION_CLIENT_TYPE m_buildLang;

	[SerializeField]
	LOCALIZATION_CLIENT_TYPE[] m_languageAvailable;
	[SerializeField]
	LanguageFont[] m_langFonts;

	[SerializeField]
	AutoScaleSetting[] m_autoScaleSettings;

	[SerializeField]
	bool m_usingBigMouth;
		
	/// <summary>
	/// Guards Init so the country lookup and saved-language read happen once unless a reset is
	/// forced.
	/// </summary>
	bool m_langInfoLoaded;

	LOCALIZATION_CLIENT_TYPE m_currentLang;
	TextAsset m_currentFont;
	Material m_currentFontMaterial;
	Material m_currentGlowMaterial;

	AutoScaleSetting m_currentAutoScaleSetting;

	public LOCALIZATION_CLIENT_TYPE currentLanguage {
		get { Init(); return m_currentLang; }
	}

	public AutoScaleSetting currentScaleSetting {
		get { Init(); return m_currentAutoScaleSetting; }
	}

	bool m_bigMouthConnected;
	public bool usingBigMouth {
		get { return m_usingBigMouth; }
	}

	public bool bigMouthConnected{
		get{ 
			return m_bigMouthConnected;
		}
	}

	public LOCALIZATION_CLIENT_TYPE[] LanguageList { get { return m_languageAvailable; } }

	void Awake()
	{
		Init();
	}

	void Init(bool forceReset = false)
	{
		// A forced reset skips the country lookup because m_langInfoLoaded is already true, so
		// only the saved language is re-read.
		if(forceReset || !m_langInfoLoaded)
		{
			if(!m_langInfoLoaded && !Application.isEditor)
			{
				// Unlisted countries fall to the final else and get English.
				string countryCode = SystemUtil.getCountryCode();
				if(countryCode == "KR") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Korean; }
				else if(countryCode == "DE") { m_buildLang = LOCALIZATION_CLIENT_TYPE.German; }
				else if(countryCode == "IT") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Italian; }
				else if(countryCode == "TR") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Turkish; }
				else if(countryCode == "GR") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Greek; }
				else if(countryCode == "PL") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Polish; }
				else if(countryCode == "RU") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Russian; }
				else if(countryCode == "FR") { m_buildLang = LOCALIZATION_CLIENT_TYPE.French; }
				else if(countryCode == "ES") { m_buildLang = LOCALIZATION_CLIENT_TYPE.Spanish; }
				else { m_buildLang = LOCALIZATION_CLIENT_TYPE.English; }
			}
            // The saved value wins; the build language is used only when nothing is stored under
            // the "language" key.
            m_currentLang = (LOCALIZATION_CLIENT_TYPE)PlistReadWriter.GetDecodeInt(c_key_curLang, (int)m_buildLang);
			// In the editor the saved value is ignored and the serialized build language is always
			// used.
			if(Application.isEditor) m_currentLang = m_buildLang;
			DebugUtil.Log("Language setting loaded : "+ m_currentLang);

			SetFontInfoForCurrentLanguage();
			SetAutoScaleInfoForCurrentLanguage();
			m_langInfoLoaded = true;
		}
	}

	public TextAsset currentFont { get { return m_currentFont; } }
	public Material currentFontMaterial { get { return m_currentFontMaterial; } }
	public Material currentGlowMaterial { get { return m_currentGlowMaterial; } }

	public bool isDefaultLanguage { get { return m_currentLang == c_defaultLang; } }
	/// <summary>
	/// True only when a font entry exists for the current language; languages without one keep the
	/// default font.
	/// </summary>
	public bool needToOverrideDefaultFont { get { Init(); return m_currentFont != null; } }
	/// <summary>
	/// Suffix for language-specific file names; Korean and any unlisted language get an empty
	/// suffix and so use the base name.
	/// </summary>
	public string fileSuffix
	{
		get
		{
			string suffix = string.Empty;
			switch(currentLanguage)
			{
			case LOCALIZATION_CLIENT_TYPE.English: suffix = "_en"; break;
			case LOCALIZATION_CLIENT_TYPE.German: suffix = "_de"; break;
			case LOCALIZATION_CLIENT_TYPE.Italian: suffix = "_it"; break;
			case LOCALIZATION_CLIENT_TYPE.Turkish: suffix = "_tr"; break;
			case LOCALIZATION_CLIENT_TYPE.Greek: suffix = "_gr"; break;
			case LOCALIZATION_CLIENT_TYPE.Polish: suffix = "_pl"; break;
			case LOCALIZATION_CLIENT_TYPE.Russian: suffix = "_ru"; break;
			case LOCALIZATION_CLIENT_TYPE.French: suffix = "_fr"; break;
			case LOCALIZATION_CLIENT_TYPE.Spanish: suffix = "_es"; break;
			case LOCALIZATION_CLIENT_TYPE.Korean:
			default: suffix = string.Empty; break;
			}

			return suffix;
		}
	}

	/// <summary>
	/// Without changeNow the choice is only saved and takes effect on the next Init.
	/// </summary>
	public void ChangeLanguage(LOCALIZATION_CLIENT_TYPE newlang, bool changeNow = false)
	{
		PlistReadWriter.SetEncodeInt(c_key_curLang, (int)newlang);
		if (changeNow) {
			Init(true);
			DefaultDBAccessor.Instance.ReOpenDataBase();
			ReloadTexts();
		}
	}

	/// <summary>
	/// Reloads language data like ChangeLanguage with changeNow, but refreshes no texts and raises
	/// no LanguageChanged event.
	/// </summary>
	public void ApplyLanguage_Instant()
	{
		Init(true);
		DefaultDBAccessor.Instance.ReOpenDataBase();
	}

	/// <summary>
	/// Refreshes string-table text first, then each XmlFilter and DialogComponentAlign in the
	/// scene, and notifies listeners last so they see updated text.
	/// </summary>
	public void ReloadTexts()
	{
		DefaultDBAccessor.Instance.UIStringTable.ReloadEZGUIText();

		{
			XmlFilter[] filters = FindObjectsOfType(typeof(XmlFilter)) as XmlFilter[];
			int iMax = filters.Length;
			for (int i = 0; i < iMax; ++i)
			{
				filters[i].LoadForLanguageChange();
			}
		}

		DialogComponentAlign[] aligns = FindObjectsOfType(typeof(DialogComponentAlign)) as DialogComponentAlign[];
		int iMaxi = aligns.Length;
		for(int i = 0; i < iMaxi; ++i)
		{
			aligns[i].AlignTitlePatterns();
		}

		if(LanguageChanged != null)
		{
			LanguageChanged();
		}
	}

	/// <summary>
	/// The first entry matching the current language wins; with no match all three are cleared, so
	/// needToOverrideDefaultFont becomes false.
	/// </summary>
	void SetFontInfoForCurrentLanguage()
	{
		bool foundLanguageFont = false;
		int iMax = m_langFonts.Length;
		for(int i = 0; i < iMax; i++)
		{
			LanguageFont langFont = m_langFonts[i];
			if(langFont.language == m_currentLang)
			{
				m_currentFont = langFont.font;
				m_currentFontMaterial = langFont.material;
				m_currentGlowMaterial = langFont.glowMaterial;
				foundLanguageFont = true;
				break;
			}
		}

		if(!foundLanguageFont)
		{
			m_currentFont = null;
			m_currentFontMaterial = null;
			m_currentGlowMaterial = null;
		}
	}

	/// <summary>
	/// Uses the same first-match rule; currentScaleSetting is null when the language has no entry,
	/// so callers must handle null.
	/// </summary>
	void SetAutoScaleInfoForCurrentLanguage()
	{
		bool foundAutoScaleSetting = false;
		int iMax = m_autoScaleSettings.Length;
		for(int i = 0; i < iMax; i++) {
			AutoScaleSetting setting = m_autoScaleSettings[i];
			if(setting.language  == m_currentLang) {
				m_currentAutoScaleSetting = setting;
				foundAutoScaleSetting = true;
				break;
			}
		}
		if(!foundAutoScaleSetting)
			m_currentAutoScaleSetting = null;
	}

	/// <summary>
	/// English maps to "GB"; any other unlisted value yields an empty string.
	/// </summary>
	public static string LangEnumToISO3166(LOCALIZATION_CLIENT_TYPE lang)
	{
		string result = string.Empty;
		switch(lang)
		{
		case LOCALIZATION_CLIENT_TYPE.Korean: result = "KR"; break;
		case LOCALIZATION_CLIENT_TYPE.English: result = "GB"; break;
		case LOCALIZATION_CLIENT_TYPE.German: result = "DE"; break;
		case LOCALIZATION_CLIENT_TYPE.Italian: result = "IT"; break;
		case LOCALIZATION_CLIENT_TYPE.Turkish: result = "TR"; break;
		case LOCALIZATION_CLIENT_TYPE.Greek: result = "GR"; break;
		case LOCALIZATION_CLIENT_TYPE.Polish: result = "PL"; break;
		case LOCALIZATION_CLIENT_TYPE.Russian: result = "RU"; break;
		case LOCALIZATION_CLIENT_TYPE.French: result = "FR"; break;
		case LOCALIZATION_CLIENT_TYPE.Spanish: result = "ES"; break;
		}
		return result;
	}
}
