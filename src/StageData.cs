public class StageData
{
	private RecvMissionListData m_data;

	public StageData(RecvMissionListData data)
	{
		m_data = data;
	}

	public RecvMissionListData Data
	{
		get
		{
			return m_data;
		}
	}

	public int id
	{
		get
		{
			return m_data.stage;
		}
	}
}
