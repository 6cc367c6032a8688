/*
 * Assigns a scene-item material by the serialized name to this object's renderer; if the lookup
 * returns null, null is assigned.
 */
using UnityEngine;

public class SceneItemMaterialSync : BaseMaterialSync {
	protected override void Sync() {
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		var mat = loader.sceneDataLoader.sceneItemLoader.GetMaterial(matName);
		renderer.sharedMaterial = mat;
	}
}
