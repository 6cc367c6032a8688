/*
 * Assigns a packaged material, by the serialized name, to the first SkinnedMeshRenderer on this
 * object or its children; if the material is missing it logs a warning and leaves the renderer
 * unchanged.
 */
using UnityEngine;

public class CharMaterialSync : BaseMaterialSync {
	protected override void Sync() {
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		var targetRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		
		var mat = loader.pcPackLoader.GetMaterial(matName);
		if(mat == null) {
			Debug.LogWarning("CharMaterialSync:Sync failed!");
			return;
		}
		targetRenderer.sharedMaterial = mat;
	}
}
