/*
 * Puts a packaged material on this object's renderer; when the material is not yet loaded, it
 * loads it asynchronously through callbacks named by string, and loads the texture first when that
 * is also absent.
 */
using UnityEngine;

public class ItemMaterialSync : BaseMaterialSync {
	protected override void Sync() {
		if(string.IsNullOrEmpty(m_materialName)) {
			return;
		}
		
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		
		var mat = loader.pcPackLoader.GetMaterial(matName);
		if(mat == null) {
			// Derives the texture name from the material path, e.g. "Items/Materials/A.mat"
			// becomes "Items/A.tga".
			var texName = matName.Replace("Materials/",string.Empty);
			texName = texName.Replace(".mat",".tga");
			var tex = loader.pcPackLoader.GetTexture(texName);
			if(tex == null) {
				loader.pcPackLoader.LoadPcResource(texName,this,"OnItemTextureLoaded");
			}
			else {
				loader.pcPackLoader.LoadPcResource(matName,this,"OnItemMaterialLoaded");
			}
			return;
		}
		
		renderer.sharedMaterial = mat;
	}
	
	/// <summary>
	/// Runs after the texture has loaded and then requests the material; the loaded object itself
	/// is not used.
	/// </summary>
	public void OnItemTextureLoaded(UnityEngine.Object obj) {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var matName = m_materialName;
		loader.pcPackLoader.LoadPcResource(matName,this,"OnItemMaterialLoaded");
	}
	
	public void OnItemMaterialLoaded(UnityEngine.Object obj) {
		var mat = (Material)obj;
		renderer.sharedMaterial = mat;
	}
}
