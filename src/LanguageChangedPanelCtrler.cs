/*
 * Shows the notice after a language change. Popup switches every non-glow SpriteText in the panel
 * to the overriding or default font, reloads text through each ITextLoadable from the UI string
 * table, and brings the panel in; OnOK quits or stops the app.
 */
using UnityEngine;

public class LanguageChangedPanelCtrler : BasePanelController
{
	/// <summary>
	/// Title patterns are realigned every frame while this component updates.
	/// </summary>
	void Update()
	{
		m_mainPanel.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}

	public void Popup()
	{
		Activate();

		MultiLangSupport multiLanguage = SystemManager.Instance.multiLanguage;
		TextAsset asset;
		Material primMat, glowMat;

		if ( multiLanguage.needToOverrideDefaultFont )
		{
			asset = multiLanguage.currentFont;
			primMat = multiLanguage.currentFontMaterial;
			glowMat = multiLanguage.currentGlowMaterial;
		}
		else
		{
			UIManager uiMgr = UIManager.instance;
			asset = uiMgr.defaultFont;
			primMat = uiMgr.defaultFontMaterial;
			glowMat = uiMgr.defaultGlowFontMaterial;
		}

		// change font
		SpriteText[] spText = m_mainPanel.GetComponentsInChildren<SpriteText>();

		foreach ( SpriteText elem in spText )
		{
			if ( elem.isGlowText == false )
			{
				// Text is emptied before SetFont swaps the font and glow material.
				elem.Text = string.Empty;
				elem.m_glowMaterial = glowMat;
				elem.SetFont( asset, primMat );
			}
		}

		// localize
		ui_stringTbl strTable = DefaultDBAccessor.Instance.UIStringTable;
		
		Component[]	txtComponents = m_mainPanel.GetComponentsInChildren(typeof (ITextLoadable));
		DebugUtil.Log(txtComponents);
		foreach ( ITextLoadable txtComp in txtComponents)
		{
			txtComp.InitTextFromTable( strTable );
		}

		m_mainPanel.BringIn();
	}

	public void OnOK()
	{
		DebugUtil.Log("Language changed. closing the pplication");
		SystemUtil.QuitOrStopApp();
	}
}
