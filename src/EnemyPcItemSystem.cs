/// <summary>
/// Creates and connects an EnemyPcItemManager on first access, then reuses it.
/// </summary>
public class EnemyPcItemSystem : ItemSystem
{
	public override ItemManager itemMgr
	{
		get
		{
			if(m_itemMgr == null)
			{
				m_itemMgr = new EnemyPcItemManager();
				m_itemMgr.Connect(this, m_ownerChar);
			}
			
			return m_itemMgr;
		}
	}
}
