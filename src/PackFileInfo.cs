using System.Collections.Generic;

/// <summary>
/// One downloaded pack file (PackNN.pak) and the bundle files it holds, in order.
/// </summary>
public class PackFileInfo
{
	public List<PackDataInfo> m_dataList = new List<PackDataInfo>();
}
