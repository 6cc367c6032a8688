/*
 * Ignores the serialized name and assigns one fixed shadow material from the shared loader to the
 * renderer.
 */
using UnityEngine;

public class ShadowMaterlSync : BaseMaterialSync {
	protected override void Sync() {
		var loader = SystemManager.Instance.bundleLoadSystem;
		const string matName = "Assets/Resources/Data/Common/etc/Materials/Common/SimpleShadowMat.mat";
		renderer.sharedMaterial = loader.shareDataLoader.GetMaterial(matName);
	}
}
