/// <summary>
/// An object set up at run time that others can target and observe: m_GoType says what it is,
/// and ready turns true once its set-up (m_bLoad) is done.
/// </summary>
public class RunTimeLoadable : BaseNotifyer
{
	public GameObjType m_GoType;

	protected bool m_bLoad = false;

	public bool ready { get { return m_bLoad; } }

	public virtual void DestroySelf()
	{
		Destroy(gameObject);
	}
}
