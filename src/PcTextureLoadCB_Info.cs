/*
 * Holds a texture-load callback together with an arbitrary object value.
 */
using UnityEngine;

public class PcTextureLoadCB_Info
{
	public PcTextureLoadCallBack m_cb;
 	public object m_loadval;
}
