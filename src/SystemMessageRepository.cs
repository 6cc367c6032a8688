using System.Collections.Generic;

/// <summary>
/// Messages kept across scenes for the next scene main to handle (BaseSceneMain.OnLevelLoaded).
/// A message the scene cannot handle goes to a side queue and is put back for a later scene.
/// </summary>
public class SystemMessageRepository
{
	private static SystemMessageRepository s_instance = new SystemMessageRepository();
	public static SystemMessageRepository Instance { get { return s_instance; } }

	private Queue<SystemMessage> m_queue = new Queue<SystemMessage>();
	private Queue<SystemMessage> m_sideQueue = new Queue<SystemMessage>();

	public int count { get { return m_queue.Count; } }

	public void Push(SystemMessage msg)
	{
		m_queue.Enqueue(msg);
	}

	public void Push(SystemMessageType type)
	{
		SystemMessage msg;
		msg.type = type;
		Push(msg);
	}

	public SystemMessage Peek()
	{
		return m_queue.Peek();
	}

	public SystemMessage Pop()
	{
		return m_queue.Dequeue();
	}

	public void PopToSideQueue()
	{
		m_sideQueue.Enqueue(m_queue.Dequeue());
	}

	/// <summary>
	/// Moves the side queue back behind the waiting messages.
	/// </summary>
	public bool FlushSideQueue()
	{
		while (m_sideQueue.Count > 0)
			m_queue.Enqueue(m_sideQueue.Dequeue());
		return true;
	}
}
