/*
 * At Start in package mode, sets this object's audio clip by name from the shared loader, and
 * falls back to the scene loader when the shared one returns null.
 */
using UnityEngine;

public class BaseSoundSync : MonoBehaviour {
	[SerializeField] protected string m_resourceName;
	
	void Start() {
		if(SystemManager.Instance.bundleLoadSystem.packageMode) {
			Sync();
		}
	}
	
	protected virtual void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		var fsbName = m_resourceName;
		audio.clip = loader.shareDataLoader.GetAudio(fsbName);
		if(audio.clip == null) {
			audio.clip = loader.sceneDataLoader.GetAudio(fsbName);
		}
	}
}
