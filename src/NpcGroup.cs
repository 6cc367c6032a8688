/*
 * Spawns NPC prefabs at marker transforms. Start hides the markers' renderers. CreateSubMob, run
 * as a coroutine, loads each prefab and places it on its marker under this object, then retires
 * the marker. It sets m_bSubMobLoadComplete when the loop ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NpcGroup : MonoBehaviour
{
	public bool m_bSubMobLoadComplete = false;
	[SerializeField]
	Transform[] m_SingleList;
	[SerializeField]
	GameObject[] m_Npcs;

	void Start()
	{
		foreach (Transform source in m_SingleList) {
			source.gameObject.renderer.enabled = false;
		}
	}

	public IEnumerator CreateSubMob()
	{
		// The two arrays are paired by index, but a length mismatch is only logged, and the loop
		// still runs over m_SingleList.
		if( m_SingleList.Length != m_Npcs.Length )
		{
			DebugUtil.Error ("NpcGroup is no equal");
		}
		
		GameObject instance = null;
		for (int i = 0; i < m_SingleList.Length; i++) 
		{
			FileLoadInfo info = FileSystemUtil.Instance.InstanceLoad(m_Npcs [i]);
			// InstanceLoad may return before the object exists, so the coroutine polls ReturnObj
			// once per frame until it is set.
			while (info.ReturnObj == null) {
				yield return new WaitForEndOfFrame ();
			}
			instance = info.ReturnObj;
			instance.transform.position = 	m_SingleList [i].position;
			instance.transform.rotation = 	m_SingleList [i].rotation;
			instance.transform.parent = 	transform;
			m_SingleList [i].gameObject.SetActive (false);
			Destroy (m_SingleList [i].gameObject, 1.0f);

		}
		m_bSubMobLoadComplete = true;
		yield break;
	}
}
