/*
 * Swaps the mesh on the first skinned renderer in this object's hierarchy for the one in a model
 * taken from the pc pack.
 */
using UnityEngine;

public class CharMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		var source = loader.pcPackLoader.GetFbx(fbxName);
		// If the model is not found, the current mesh stays unchanged.
		if (source == null) return;
		var fbx = GameObject.Instantiate(source) as GameObject;
		var renderer = fbx.GetComponentInChildren<SkinnedMeshRenderer>();
		targetRenderer.sharedMesh = renderer.sharedMesh;
		GameObject.Destroy(fbx);
	}
}
