/*
 * Root of every trigger component here. It turns Unity's Start, Update and level-loaded messages
 * into virtual Initialize, UpdateTrigger and OnLevelLoaded calls, and its base FireTrigger,
 * Initialize and OnEventEnd only log that they were called.
 */
using UnityEngine;

public class BaseTrigger : MonoBehaviour
{
	[SerializeField]
	protected ENUM_TRIGGER_TYPE m_eTriggerType;

	private void Start()
	{
		Initialize();
	}
	public virtual void Initialize()
	{
		DebugUtil.Log("BaseTrigger:Initialize is called");
	}
	public virtual void FireTrigger()
	{
		DebugUtil.Log("BaseTrigger:FireTrigger is called");
	}
	public virtual void OnEventEnd()
	{
		DebugUtil.Log("BaseTrigger:OnEventEnd is called");
	}

	public virtual void UpdateTrigger()
	{
	}

	private void Update()
	{
		UpdateTrigger();
	}

	public virtual void OnLevelLoaded(int level)
	{

	}
	private void OnLevelWasLoaded(int level)
	{
		OnLevelLoaded(level);
	}
}
