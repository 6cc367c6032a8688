/*
 * Reads the model from the scene-item loader, copies its mesh into this MeshFilter through a
 * temporary clone, and does nothing when the model is missing.
 */
using UnityEngine;

public class SceneItemMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetFilter = GetComponent<MeshFilter>();
		var source = loader.sceneDataLoader.sceneItemLoader.GetFbx(fbxName);
		if (source == null) return;
		var fbx = GameObject.Instantiate(source) as GameObject;
		var filter = fbx.GetComponent<MeshFilter>();
		targetFilter.sharedMesh = filter.sharedMesh;
		GameObject.Destroy(fbx);
	}
}
