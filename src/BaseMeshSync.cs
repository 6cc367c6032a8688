/*
 * At Start in package mode, copies the mesh of a packaged model into this object's MeshFilter;
 * subclasses override Sync to read the model from other loaders.
 */
using UnityEngine;

public class BaseMeshSync : MonoBehaviour {
	[SerializeField] protected string m_resourceName;
	
	void Start() {
		if(SystemManager.Instance.bundleLoadSystem.packageMode) {
			Sync();
		}
	}
	
	protected virtual void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetFilter = GetComponent<MeshFilter>();
		var source = loader.pcPackLoader.GetFbx(fbxName);
		if (source == null) return;
		var fbx = GameObject.Instantiate(source) as GameObject;
		var filter = fbx.GetComponent<MeshFilter>();
		targetFilter.sharedMesh = filter.sharedMesh;
		// Only the temporary clone is destroyed; the assigned mesh was taken from it before this
		// call.
		GameObject.Destroy(fbx);
	}
}
