/*
 * Field collectible that, on touch, adds one count to the scene's Collect_Item_Rule and then
 * deactivates itself.
 */
using UnityEngine;

public class FieldItemTrigger : BaseContectTrigger
{
	private Collect_Item_Rule m_rule;

	private Collect_Item_Rule rule
	{
		get
		{
			if (m_rule == null)
			{
				// Looked up lazily on first use from the scene main and cached for later touches.
				m_rule = SystemManager.Instance.sceneMain.GetComponent<Collect_Item_Rule>();
			}

			return m_rule;
		}
	}

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.FieldItem;
		base.Initialize();
	}
	public override void FireTrigger()
	{
		base.FireTrigger();
		rule.DoCount();
		gameObject.SetActive(false);
	}
}
