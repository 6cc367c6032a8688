/*
 * Copies a packaged model's mesh into this object's MeshFilter; when the model is not yet
 * available, it loads the model asynchronously and finishes in the OnItemFbxLoaded callback.
 */
using UnityEngine;

public class ItemMeshSync : BaseMeshSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fbxName = m_resourceName;
		var targetFilter = GetComponent<MeshFilter>();
		var fbx = loader.pcPackLoader.GetFbx(fbxName);
		if(fbx == null) {
			loader.pcPackLoader.LoadPcResource(fbxName,this,"OnItemFbxLoaded");
			return;
		}
		
		var newFbx = GameObject.Instantiate(fbx) as GameObject;
		var filter = newFbx.GetComponent<MeshFilter>();
		targetFilter.sharedMesh = filter.sharedMesh;
		GameObject.Destroy(newFbx);
	}
	
	/// <summary>
	/// Called by name from LoadPcResource; it repeats Sync's steps on the loaded model: clone it,
	/// copy its mesh, then destroy the clone.
	/// </summary>
	public void OnItemFbxLoaded(UnityEngine.Object obj) {
		var targetFilter = GetComponent<MeshFilter>();
		var fbx = (GameObject)obj;
		var newFbx = GameObject.Instantiate(fbx) as GameObject;
		var filter = newFbx.GetComponent<MeshFilter>();
		targetFilter.sharedMesh = filter.sharedMesh;
		GameObject.Destroy(newFbx);
	}
}
