/*
 * Shows the result of an evolution attempt in a popup and reacts to its two buttons. Popup lays
 * the panel out for success or failure, picks the title, fills in the item and, on failure, the
 * ingredients, and then brings the panel in. OnCloseBtn dismisses the panel and raises Confirmed.
 * OnSendMsgBtn does the same close and then opens a friend-message selector about the item. The
 * m_doNotDeactivate flag makes OnEndTransition deactivate the panel only after a close has been
 * asked for.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionResultController : BasePanelController {

	/// <summary>
	/// Its local position is switched between the recorded m_itemViewPos and m_itemViewCenterPos,
	/// depending on success.
	/// </summary>
	[SerializeField] private EvolutionItemView m_itemView;
	[SerializeField] private Transform m_itemViewCenterPos;
	[SerializeField] private EvolutionIngredientView[] m_ingredients;
	[SerializeField] private GameObject m_failGroup;

	[SerializeField] private SpriteText m_title;
	[SerializeField] private DialogComponentAlign m_align;
	[SerializeField] private UIButton m_okBtn;
	[SerializeField] private SNSButtonSelector m_sendMsgBtn;
	[SerializeField] private Transform m_okBtnCenterPos;

	private Vector3 m_itemViewPos;
	private Vector3 m_okBtnOrigPos;

	public delegate void OkCB();
	public event OkCB Confirmed;

	private bool m_doNotDeactivate;

	protected override void OnInitPanelCtrl() {
		base.OnInitPanelCtrl();

		// These start positions are recorded once so that later popups can move the item view and
		// OK button and still return them to the layout set in the editor.
		m_itemViewPos = m_itemView.transform.localPosition;	
		m_okBtnOrigPos = m_okBtn.transform.localPosition;
	}

	/// <summary>
	/// On success the fail group is moved to the Invisible layer and the item is centred. On
	/// failure the fail group is shown, the item goes back to its start position and the ingredient
	/// views are filled from ingDict.
	/// </summary>
	public void Popup(int itemCode, Dictionary<int, int> ingDict, bool success) {
		var popupTbl = DefaultDBAccessor.Instance.PopupTable;

		if (success) {
			SystemUtil.SetLayerRecursively(m_failGroup, TagLayerID.Invisible);

			m_itemView.transform.localPosition = m_itemViewCenterPos.localPosition;

			m_title.Text = popupTbl.GetPreloadedRow(7001).title;
		}
		else {
			SystemUtil.SetLayerRecursively(m_failGroup, TagLayerID.UI);

			m_itemView.transform.localPosition = m_itemViewPos;

			m_title.Text = popupTbl.GetPreloadedRow(7002).title;
			EvolutionIngredientView.SetIngredientsOnViewGroup(m_ingredients, itemCode, ingDict);
		}

		// The third argument is !success, so the item view receives true only for a failed
		// evolution.
		m_itemView.PutItem(itemCode, 0, !success);

		m_align.AlignComponents();

		SetButtonStatus(success);


		Activate();

		m_mainPanel.AddTempTransitionDelegate(this.OnPopupTransitionEnd);

		// The flag is set before BringIn so that a pending OnEndTransition left from an earlier
		// close cannot deactivate the panel that is now showing.
		m_doNotDeactivate = true;
		m_mainPanel.BringIn();

		StartCoroutine(AlignTitleP());
	}

	/// <summary>
	/// Waits one frame and then asks the parent's DialogComponentAlign to align the title patterns,
	/// so this runs after the title and layout changes that Popup made.
	/// </summary>
	IEnumerator AlignTitleP() {
		yield return null;

		transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}

	/// <summary>
	/// The send-message button is shown only when the user is not a Guest login and the evolution
	/// succeeded. In every other case it is hidden and the OK button moves to m_okBtnCenterPos, so
	/// the single button sits centred.
	/// </summary>
	private void SetButtonStatus(bool success) {
		var isOffline = ( SystemManager.Instance.userInfo.userLoginType == UserLoginType.Guest );

		if (isOffline == false && success == true) {
			m_sendMsgBtn.gameObject.SetActive(true);
			m_okBtn.transform.localPosition = m_okBtnOrigPos;
		}
		else {
			m_sendMsgBtn.gameObject.SetActive(false);

			m_okBtn.transform.localPosition = m_okBtnCenterPos.localPosition;
		}
	}

	private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition) {
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;

		if(tutorialManager.InTutorialMode)
		{
			switch (tutorialManager.UserDefinedChunkID)
			{
			case "10-Complete":
				tutorialManager.NextState();
				break;
			}
		}
	}

	private void OnCloseBtn() {
		// The flag is cleared before the delegate is added and Dismiss is called, so the
		// transition that ends this dismissal deactivates the panel.
		m_doNotDeactivate = false;

		m_mainPanel.AddTempTransitionDelegate(this.OnEndTransition);
		m_mainPanel.Dismiss();

		if (Confirmed != null) {
			Confirmed();
		}
	}

	private void OnEndTransition(UIPanelBase panel, EZTransition transition) {
		if(m_doNotDeactivate == false)
		{
			Deactivate();
		}
	}

	/// <summary>
	/// Closes first, so Confirmed fires before the friend selector opens. The item name and grade
	/// are still read from m_itemView after the close.
	/// </summary>
	private void OnSendMsgBtn() {	
		this.OnCloseBtn();

		DebugUtil.Log("OnSendMsgBtn", false);	

		ui_stringTbl uiStrTable = DefaultDBAccessor.Instance.UIStringTable;

		string friendNamePh = uiStrTable.GetPreloadedRow(10007).text;

		string itemName = m_itemView.LoadedItemName;
		string itemGrade = m_itemView.LoadedItemGrade;

		string defaultMsgPhPh = uiStrTable.GetPreloadedRow(10008).text;
		// Row 10008 is used as a format string, with the item name as {0} and the grade as {1}.
		string defaultMsgPh = string.Format(defaultMsgPhPh, itemName, itemGrade);

		GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(friendNamePh, defaultMsgPh, SNSMessageType.TreasureBox);
	}

}
