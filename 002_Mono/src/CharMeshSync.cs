using UnityEngine;

public class CharMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		var fbx = GameObject.Instantiate(loader.pcPackLoader.GetFbx(fbxName)) as GameObject;
		var renderer = fbx.GetComponentInChildren<SkinnedMeshRenderer>();
		targetRenderer.sharedMesh = renderer.sharedMesh;
		GameObject.Destroy(fbx);
	}
}
