using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SNSButtonSelector : MonoBehaviour
{
	[System.Serializable]
	private class SNSTypeBtnPair {
		public GameObject buttonObject = null;
		public SNSType snsType = SNSType.None;
	}

	[SerializeField] private SNSTypeBtnPair[] m_snsBtnPairs;

	void OnEnable ()
	{
		SNSType nowUsingSNSType = SystemManager.Instance.serviceMgr.currentSetting.snsType;
		
		int pairs = m_snsBtnPairs.Length;
		for(int i = 0; i < pairs; i++) {
			GameObject btn_obj = m_snsBtnPairs[i].buttonObject;
			// Only buttons whose type matches the current setting stay visible. Every other button
			// is moved to the invisible layer.
			bool isActivePanel = (m_snsBtnPairs[i].snsType == nowUsingSNSType);

			TagLayerID btn_obj_layer = isActivePanel ? TagLayerID.UI : TagLayerID.INVISIBLELAYER;
			SystemUtil.SetLayerRecursively(btn_obj, btn_obj_layer);

			// Update later.
			StartCoroutine(SetCollider_Late(btn_obj, isActivePanel));
		}
	}

	IEnumerator SetCollider_Late(GameObject obj, bool enable) {
		Collider btnCollider = null;

		// Wait until obj.collider. A bit dirty but reliable way to handle delayed collider initialization.
		while((btnCollider = obj.collider) == null) {
			yield return null;

			// Ugh, obj can be destroyed when we wait for some frame!
			if(this == null || obj == null) {
				yield break;
			}
		}

		btnCollider.enabled = enable;
	}
}
