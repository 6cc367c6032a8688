/*
 * Assigns a scene-item material by name to the SkinnedMeshRenderer on this same object, not on its
 * children; empty names do nothing.
 */
using UnityEngine;

public class SceneItemSkinnedMaterialSync : BaseMaterialSync {
	protected override void Sync() {
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		var mat = loader.sceneDataLoader.sceneItemLoader.GetMaterial(matName);
		var skin = GetComponent<SkinnedMeshRenderer>();
		skin.sharedMaterial = mat;
	}
}
