/*
 * Lists each language from the multi-language support. When one is picked, it closes itself,
 * changes and applies the language without saving it to cache, and opens the language-changed
 * notice.
 */
using System.Collections;
using UnityEngine;

public class LanguageSelectPanelCtrler : BasePanelController
{
	[SerializeField] UIScrollList m_langList;
	[SerializeField] string m_langListItemPath;
	[SerializeField] LanguageChangedPanelCtrler m_langChangedPanel;

	#region API
	public void Popup()
	{
		Activate();
		RefreshList();

		m_mainPanel.BringIn();

		StartCoroutine(AlignTitleP());
	}

	IEnumerator AlignTitleP()
	{
		// Waits one frame after BringIn before aligning the parent's title patterns.
		yield return null;
		transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}
	#endregion API

	public void Close()
	{
		DeactivateAfterTransition();
		m_mainPanel.Dismiss();
	}

	void RefreshList()
	{
		// Clears earlier rows so each Popup builds the list fresh, each row hooked to
		// OnLanguageSelect.
		m_langList.ClearList(true);

		GameObject listItemPrefab = FileSystemUtil.Load(m_langListItemPath) as GameObject;

		LOCALIZATION_CLIENT_TYPE[] languageList = SystemManager.Instance.multiLanguage.LanguageList;

		foreach ( LOCALIZATION_CLIENT_TYPE eachLanguage in languageList )
		{
			UIListItemContainer itemContainer = m_langList.CreateItem(listItemPrefab);
			LanguageListItem listItem = itemContainer.GetComponent<LanguageListItem>();
			listItem.SetupData(eachLanguage);
			listItem.LanguageSelected += OnLanguageSelect;
		}
		listItemPrefab = null;
	}
	#region Event

	void OnLanguageSelect(LOCALIZATION_CLIENT_TYPE lang)
	{
		Close();

		// change language
		MultiLangSupport multiLanguage = SystemManager.Instance.multiLanguage;
		multiLanguage.ChangeLanguage(lang, /*saveToCache*/false );
		// Applied before the notice opens, so its font and text reload uses the new language.
		multiLanguage.ApplyLanguage_Instant();

		// goto changed panel
		m_langChangedPanel.Popup();
	}

	void OnCloseBtn()
	{
		m_langList.ClearList(true);
		Close();
	}
	#endregion Event
}
