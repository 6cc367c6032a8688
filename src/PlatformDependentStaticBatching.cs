/*
 * On Awake, statically batches the meshes under this object on every platform except the Windows
 * editor, iPhone and Android.
 */
using UnityEngine;

public class PlatformDependentStaticBatching : MonoBehaviour {
	private void Awake () {
		switch(Application.platform) {
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			break;

		default:
			SetStaticBatching();
			break;
		}
	}

	private void SetStaticBatching() {
		StaticBatchingUtility.Combine(gameObject);
	}
}
