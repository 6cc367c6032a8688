/*
 * Copies the mesh of a model from the shared loader into this object's MeshFilter via a temporary
 * clone; a missing model leaves the mesh unchanged.
 */
using UnityEngine;

public class ShareMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetFilter = GetComponent<MeshFilter>();
		var source = loader.shareDataLoader.GetFbx(fbxName);
		if (source == null) return;
		var fbx = GameObject.Instantiate(source) as GameObject;
		var filter = fbx.GetComponent<MeshFilter>();
		targetFilter.sharedMesh = filter.sharedMesh;
		GameObject.Destroy(fbx);
	}
}
