/*
 * Takes the mesh from the first SkinnedMeshRenderer in a cloned scene-item model, puts it on this
 * object's SkinnedMeshRenderer, then destroys the clone.
 */
using UnityEngine;

public class SceneItemSkinnedMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var source = loader.sceneDataLoader.sceneItemLoader.GetFbx(fbxName);
		if (source == null) return;
		var fbx = GameObject.Instantiate(source) as GameObject;
		var newSkin = fbx.GetComponentInChildren<SkinnedMeshRenderer>();
		var skin = GetComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = newSkin.sharedMesh;
		GameObject.Destroy(fbx);
	}
}
