/*
 * One row in the language picker: SetupData loads that language's image and binds the button to
 * OnSelect, which raises LanguageSelected with the language.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageListItem : MonoBehaviour {
	public delegate void SelectCB(LOCALIZATION_CLIENT_TYPE language);

	[SerializeField] PortraitLoader m_imageLoader;
	[SerializeField] UIButton m_selectBtn;

	#region Data
	const string c_langTextImagePath = "Textures/UI/IMG/MultiLang/LangItem_";
	/// <summary>
	/// The suffix table is shared by all rows and filled once, on the first SetupData call.
	/// </summary>
	static bool s_init = false;
	LOCALIZATION_CLIENT_TYPE m_language;

	static Dictionary<LOCALIZATION_CLIENT_TYPE, string> s_imagePathSuffix = null;
	#endregion Data

	#region API

	public event SelectCB LanguageSelected;

	static void StaticInit()
	{
		if ( s_init == false )
		{
			s_imagePathSuffix = new Dictionary<LOCALIZATION_CLIENT_TYPE, string>();
			// Each suffix is appended to c_langTextImagePath, e.g. German loads
			// Textures/UI/IMG/MultiLang/LangItem_Deutsch.
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Korean] = "Korean";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.English] = "English";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.German] = "Deutsch";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Polish] = "Polish";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Greek] = "Greek";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.French] = "French";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Russian] = "Russian";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Spanish] = "Spanish";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Italian] = "Italiano";
			s_imagePathSuffix[LOCALIZATION_CLIENT_TYPE.Turkish] = "Turkish";
			
			s_init = true;
		}
	}

	public void SetupData ( LOCALIZATION_CLIENT_TYPE language )
	{
		StaticInit();

		m_language = language;

		// A language missing from the table gets no image and only a warning; the row still
		// selects its language.
		if ( s_imagePathSuffix.ContainsKey(language) )
		{
			m_imageLoader.LoadFromResources(c_langTextImagePath + s_imagePathSuffix[language] );
		}
		else
		{
			DebugUtil.Warning("unsupported language for LanguageListItem : " + language);
		}
		
		m_selectBtn.scriptWithMethodToInvoke = this;
		// Bound by method name, so OnSelect must keep its name.
		m_selectBtn.methodToInvoke = "OnSelect";
	}
	#endregion

	void OnSelect()
	{
		if ( LanguageSelected != null )
		{
			LanguageSelected(m_language);
		}
	}
}
