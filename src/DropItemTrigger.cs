/*
 * Item drop that pops straight up and falls back before it can be picked up. A pickup plays a
 * sound, hides the object and sends one ItemDrop request for its pocket index. The server reply
 * adds each returned item to the mission, either refreshing the clear dialog list or showing
 * per-item messages, and then spawns the pickup effect and destroys the object half a second
 * later.
 */
using UnityEngine;

public class DropItemTrigger : BaseContectTrigger
{
	const float c_soundRandomPitchRange = 0.1f;

	bool m_packetSend;

	[SerializeField]
	private AudioClip m_pickup_audio;

	[SerializeField]
	private string m_pickup_audioPath;

	[SerializeField]
	private string m_pickup_effect;

	[SerializeField]
	private int m_pocket_index = -1;

	[SerializeField]
	protected float m_lobHeight = 4.0f;

	[SerializeField]
	protected float m_lobTime = 0.7f;

	private float m_originPointY;

	public int pocket_index
	{
		set { m_pocket_index = value; }
	}

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.DropItem;

		string effectPath = "EffectPrefab/" + m_pickup_effect;
		// Registers the pickup effect prefab with the resource cache ahead of use, under the same
		// path that GeneratePickupEffect later instantiates.
		SystemManager.Instance.resourceCashSys.RegistResource(effectPath);

		base.Initialize();
		ResetShader();

		BundleLoadSystem bundleLoader = SystemManager.Instance.bundleLoadSystem;
		if (bundleLoader.packageMode)
		{
			// In package mode, the serialized clip is replaced by the one loaded from the shared
			// bundle via m_pickup_audioPath.
			m_pickup_audio = bundleLoader.shareDataLoader.GetAudio(m_pickup_audioPath);
		}
	}

	public void DoThrow()
	{
		m_originPointY = transform.position.y;
		// Moves the whole object's world y from its start up by m_lobHeight. EndThrowUp then
		// brings it back to the same y and, through EndThrowDown, re-enables the collider.
		iTween.ValueTo(gameObject, iTween.Hash("from", m_originPointY, "to", m_originPointY + m_lobHeight, "time", m_lobTime / 2.0f, "easetype", iTween.EaseType.easeOutQuad, "onUpdate", "ThrowUpProccessing", "onComplete", "EndThrowUp"));
		collider.enabled = false;
	}

	protected void EndThrowUp()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", m_originPointY + m_lobHeight, "to", m_originPointY, "time", m_lobTime / 2.0f, "easetype", iTween.EaseType.easeInCubic, "onUpdate", "ThrowDownProccessing", "onComplete", "EndThrowDown"));
	}

	protected void ThrowUpProccessing(float p)
	{
		Vector3 pos = transform.position;
		pos.y = p;
		transform.position = pos;
	}

	protected void ThrowDownProccessing(float p)
	{
		Vector3 pos = transform.position;
		pos.y = p;
		transform.position = pos;
	}

	public override void FireTrigger()
	{
		base.FireTrigger();

		RequesetDropItemPacket(m_pocket_index);

		// Only deactivates the object. The actual destruction waits for the server reply in
		// ReceiveDropItemPacket.
		gameObject.SetActive(false);
	}

	protected virtual void EndThrowDown()
	{
		collider.enabled = true;
	}

	private void RequesetDropItemPacket(int pocket_index)
	{
		// m_packetSend blocks a second request while one is outstanding, and it is cleared only
		// when the reply arrives.
		if (!m_packetSend)
		{
			m_packetSend = true;

			SoundManager.Instance.PlayAudioClip(m_pickup_audio, transform.position, 1.0f, 0.0f, c_soundRandomPitchRange);

			PacketDef packet;
			if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ItemDrop, out packet))
			{
				ReqDropItemOpenData sendData;
				sendData.pIdx = pocket_index;
				((ItemDropSR)packet).RequestDropItemOpen(ReceiveDropItemPacket, sendData);
			}
		}
	}

	public void ReceiveDropItemPacket(object recvData, int resultCode)
	{
		if (resultCode != (int)Packet_result.result_success)
		{
			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
		}
		else
		{
			RecvDropItemOpenData[] recvDataArray = (RecvDropItemOpenData[])recvData;

			MissionSceneMain mission = SystemManager.Instance.missionSceneMain;
			MissionRuleManager missionRule = mission.m_RuleMgr;

			// While the mission success state is Dialog, per-item messages are suppressed, and the
			// clear dialog list is refreshed once after every item has been pushed.
			bool bDumpModePopup = missionRule.missionSuccess == MissionRuleManager.MissionSuccessState.Dialog;

			foreach (RecvDropItemOpenData recv in recvDataArray)
			{
				mission.PushDropItem(recv);

				if (!bDumpModePopup)
				{
					DropItemMsgController.ReqDisplayString(recv);
				}
			}

			if(bDumpModePopup)
			{
				missionRule.clearCtrler.RefreshList();
			}
		}

		m_packetSend = false;

		GeneratePickupEffect();
		// This cleanup runs on failure as well as success, so the object is destroyed either way,
		// 0.5 s after the effect spawns.
		Destroy(gameObject, 0.5f);
	}

	public void AutoGetActivateTrigger()
	{
		FireTrigger();
	}

	private void GeneratePickupEffect()
	{
		if (string.IsNullOrEmpty(m_pickup_effect))
		{
			return;
		}

		string fxPath = "EffectPrefab/" + m_pickup_effect;
		ComplexEffect.Generate(transform.position, transform.rotation, fxPath, false, false);
	}
}
