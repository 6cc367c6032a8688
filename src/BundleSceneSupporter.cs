/*
 * Holds inspector-set targets: two mesh filters, a model name and two mesh names. Its Start is
 * empty, so it does nothing on its own.
 */
using UnityEngine;

public class BundleSceneSupporter : MonoBehaviour
{
	[SerializeField]
	private	MeshFilter	m_targetFilter = null;
	[SerializeField]
	private	string		m_targetFbxName = null;
	[SerializeField]
	private	string		m_targetMeshName = null;

	[SerializeField]
	private	MeshFilter	m_targetFilter2 = null;
	[SerializeField]
	private string		m_targetMeshName2 = null;

	// Use this for initialization
	void Start ()
	{
	}
}
