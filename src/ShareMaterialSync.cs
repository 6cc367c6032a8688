/*
 * Assigns a material from the shared loader, by the serialized name, to this object's renderer;
 * empty names do nothing.
 */
using UnityEngine;

public class ShareMaterialSync : BaseMaterialSync {
	protected override void Sync() {
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		var mat = loader.shareDataLoader.GetMaterial(matName);
		renderer.sharedMaterial = mat;
	}
}
