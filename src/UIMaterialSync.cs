/*
 * Fills a renderer that has no material with a UI material and normalizes the name first, e.g.
 * "Button" becomes "Assets/Resources/Textures/UI/Ez/Button.mat".
 */
using UnityEngine;

public class UIMaterialSync : BaseMaterialSync {
	
	public static string m_defaultMatPath = "Assets/Resources/Textures/UI/Ez/";
	
	protected override void Sync() {
		if(renderer.sharedMaterial != null) {
			return;
		}
		
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		if(!m_materialName.Contains(".mat")) {
			m_materialName += ".mat";
		}
		
		// The folder is prepended only when the name does not already contain it, so a full path
		// is not doubled.
		if(!m_materialName.Contains(m_defaultMatPath)) {
			m_materialName = m_defaultMatPath + m_materialName;	
		}
		
		var mat = loader.uiDataLoader.GetMaterial(m_materialName);
		renderer.sharedMaterial = mat;
	}
}
