/*
 * Shows the friend character's name, level, and HP and MP gauges when a friend is present. Awake
 * hides the parent object by moving it to another layer. LateInit waits until the end of the first
 * frame before it reads the friend info. Only a non-null friend makes the panel visible and starts
 * gauge polling.
 */
using UnityEngine;
using System.Collections;

public class FriendInfoPanelController : MonoBehaviour
{
	private const float c_gaugeUpdateInterval = 0.2f;	//	in seconds
	
	
	//
	// Inspector Exposed Fields
	//
	[SerializeField] SpriteText m_charName;
	[SerializeField] SpriteText m_charLevel;
	[SerializeField] UIProgressBar m_lifeGauge;
	[SerializeField] UIProgressBar m_manaGauge;
	
	
	//
	// Member variables
	//	
	private FriendInfo m_friendInfo;
	/// <summary>
	/// Layer this object had at Awake, restored when the panel is shown.
	/// </summary>
	private TagLayerID m_layerDefault;


	//
	// MonoBehaviour lifecycle
	//
	private void Awake()
	{
		m_layerDefault = (TagLayerID)gameObject.layer;
		SetVisible(false);
	}

	void Start()
	{
		StartCoroutine(LateInit());
	}

	IEnumerator LateInit()
	{
		yield return new WaitForEndOfFrame();
		
		m_friendInfo = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
		
		if (m_friendInfo == null) {
			SetVisible(false);
			yield break;
		} else {
			SetVisible(true);
		}

		m_charName.Text = m_friendInfo.charName;
		m_charLevel.Text = "Lv. " + m_friendInfo.Level;
		
		StartCoroutine(UpdateGauge());
	}
	
	IEnumerator UpdateGauge()
	{
		PcParameter param = (PcParameter)m_friendInfo.parameter;
		// The gauges refresh every 0.2 seconds for as long as the coroutine runs.
		while (true) {
			m_lifeGauge.Value = param.curHP / param.maxHP;
			m_manaGauge.Value = param.curMP / param.maxMP;
			yield return new WaitForSeconds(c_gaugeUpdateInterval);
		}
	}
	
	
	//
	// Private methods
	//
	private void SetVisible(bool value)
	{
		SystemUtil.SetLayerRecursively(transform.parent.gameObject, value ? m_layerDefault : TagLayerID.Invisible);
	}
}
