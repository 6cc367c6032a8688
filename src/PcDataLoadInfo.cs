/*
 * One load request: asset path, direct callback, and queued listener info.
 */
using UnityEngine;

public class PcDataLoadInfo
{
	public string m_path;
	public PcDataLoadCompleatCB m_loadDataCompleatCB;
	public PcResourceCBInfo		m_resrouceCBInfo = new PcResourceCBInfo();
}
