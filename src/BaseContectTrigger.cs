/*
 * Base for touch triggers. The collider starts solid and the renderer can start hidden. Once the
 * scene reports ready, the collider becomes a trigger, and Unity trigger callbacks are routed to
 * the overridable Enter, Stay and Exit hooks. Entry fires the trigger only for objects that pass
 * IsValidGameObject. An optional hold time decides when a backed-up click end may run
 * OnTriggerEventsEnd.
 */
using System.Collections;
using UnityEngine;

public class BaseContectTrigger : BaseTrigger
{
	private bool m_click;

	private bool m_clickTimer;

	[SerializeField]
	private Renderer m_mainRenderer;

	[SerializeField]
	private bool m_invisibleOnInitialize = true;

	/// <summary>
	/// This is zero unless overridden, so the hold timer never starts and a backed-up click end is
	/// handled on the next check.
	/// </summary>
	protected virtual float ClickHoldTime
	{
		get
		{
			return 0f;
		}
	}

	public override void Initialize()
	{
		collider.isTrigger = false;

		if ((bool)renderer && m_invisibleOnInitialize)
		{
			renderer.enabled = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!IsValidGameObject(other.gameObject))
		{
			return;
		}

		Enter(other);
	}

	protected virtual bool IsValidGameObject(GameObject obj)
	{
		// By default only the local user's own object counts as a valid toucher.
		if (obj != SystemManager.Instance.userInfo.user.gameObject)
		{
			return false;
		}

		return true;
	}

	private void OnTriggerStay(Collider other)
	{
		Stay(other);
	}

	private void OnTriggerExit(Collider other)
	{
		Exit(other);
	}

	protected virtual void Enter(Collider other)
	{
		FireTrigger();
	}

	protected virtual void Stay(Collider other)
	{
	}

	protected virtual void Exit(Collider other)
	{
	}

	public override void FireTrigger()
	{
		if (ClickHoldTime > 0f && !m_clickTimer)
		{
			StartCoroutine(ClickHoldTimer());
		}
	}

	public virtual void BackupTriggerEventsEndClick()
	{
		m_click = true;
	}

	public virtual void CheckTriggerEventsEndClick()
	{
		// Returns while no click is backed up, or while a positive hold time has not elapsed. With
		// 1.5 s, a check made 1 s after FireTrigger returns early and keeps m_click for a later
		// call.
		if (!m_click || (ClickHoldTime > 0f && !m_clickTimer))
		{
			return;
		}

		m_click = false;
		OnTriggerEventsEnd();
	}

	private IEnumerator ClickHoldTimer()
	{
		m_clickTimer = false;
		yield return new WaitForSeconds(ClickHoldTime);
		m_clickTimer = true;
	}

	protected virtual void OnTriggerEventsEnd()
	{
	}

	public override void UpdateTrigger()
	{
		if (!collider.isTrigger)
		{
			// The cast assumes the current scene main is a PickingMovableSceneMain. Until it
			// reports ready, the collider stays solid and nothing can enter.
			if (((PickingMovableSceneMain)SystemManager.Instance.sceneMain).ready)
			{
				collider.isTrigger = true;

				PcInfo owner = SystemManager.Instance.userInfo.user;
				ActorCollider ac = owner.actorCollider;

				// An explicit bounds test calls Enter when the user already overlaps at the moment
				// of switching. This path does not go through IsValidGameObject.
				if (collider.bounds.Intersects(ac.bounds))
				{
					Enter(owner.collider);
				}
			}
		}
	}

	protected void ResetShader()
	{
		if (m_mainRenderer == null)
		{
			return;
		}

		// Looks the shader up by its current name and assigns it back to the material.
		m_mainRenderer.material.shader = Shader.Find(m_mainRenderer.material.shader.name);
	}
}
