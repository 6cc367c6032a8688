/*
 * Loads a UI material by name from the UI loader, adding ".mat" when it is absent, and falls back
 * to a file-system load by a path stripped of "Assets/Resources/" and ".mat". Sync runs at Start
 * in package mode and only fills a renderer that has no material. OnBecameVisible can load the
 * material again later and keeps the earlier main texture.
 */
using UnityEngine;

public class UICustomMaterialSync : UIMaterialSync {
	/// <summary>
	/// When set, the first visible event reloads the material until a reload has kept a texture.
	/// </summary>
	[SerializeField] private bool m_visibleTimeCheck;
	/// <summary>
	/// When set, every visible event reloads the material regardless of the check flags.
	/// </summary>
	[SerializeField] private bool m_forceSync;
	/// <summary>
	/// Becomes true once a reload has carried over an existing main texture, which stops later
	/// visible-time checks.
	/// </summary>
	private bool m_checked;
	
	protected override void Sync() {
		if(renderer.sharedMaterial != null) {
			return;
		}
		
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		// Appends the extension at most once, because any name that already contains ".mat" is
		// left as it is.
		if(!m_materialName.Contains(".mat")) {
			m_materialName += ".mat";
		}

		var mat = loader.uiDataLoader.GetMaterial(m_materialName);
        if (mat == null)
        {
            // E.g. "Assets/Resources/UI/Panel.mat" becomes "UI/Panel" for the fallback load.
            string uiCustomFilePath = m_materialName.Replace("Assets/Resources/", string.Empty);
            uiCustomFilePath = uiCustomFilePath.Replace(".mat", string.Empty);
            Debug.LogWarning("Sync error using FileSystem path = " + uiCustomFilePath);
            mat = FileSystemUtil.Load(uiCustomFilePath, typeof(Material)) as Material;
        }
		renderer.sharedMaterial = mat;
	}

	void OnBecameVisible() {
		// Continues only when the visible-time check is on and not yet done, or when m_forceSync
		// is set.
		if(!m_visibleTimeCheck || m_checked){
			if(!m_forceSync) {
				return;
			}
		}
		
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		var loader = SystemManager.Instance.bundleLoadSystem;
		if(!m_materialName.Contains(".mat")) {
			m_materialName += ".mat";
		}

		var mat = loader.uiDataLoader.GetMaterial(m_materialName);
        if (mat == null)
        {
            string uiCustomFilePath = m_materialName.Replace("Assets/Resources/", string.Empty);
            uiCustomFilePath = uiCustomFilePath.Replace(".mat", string.Empty);
            Debug.LogWarning("Sync error using FileSystem path = " + uiCustomFilePath);
            mat = FileSystemUtil.Load(uiCustomFilePath, typeof(Material)) as Material;
        }

		if(mat != null) {
			// Saves the current main texture before the material is replaced, so it can be put on
			// the new material; m_checked is set only when such a texture existed.
			var tex = renderer.sharedMaterial != null ? renderer.sharedMaterial.mainTexture : null;
			renderer.material = mat;
			if(tex != null) {
				renderer.material.mainTexture = tex;
				m_checked = true;
			}
		}
		// Hides the renderer when it still has no material after the attempt.
		if(renderer.sharedMaterial == null) {
			renderer.enabled = false;
		}
	}
}
