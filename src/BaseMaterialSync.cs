/*
 * At Start, calls the overridable Sync only when the bundle loader is in package mode; the base
 * Sync does nothing.
 */
using UnityEngine;

public class BaseMaterialSync : MonoBehaviour {
	[SerializeField] protected string m_materialName = "04_Town";
	
	void Start() {
		if(SystemManager.Instance.bundleLoadSystem.packageMode) {
			Sync();
		}
	}
	
	protected virtual void Sync() {}
}
