/*
 * Serializable holders: one for a list of asset path strings, one mapping each scene bundle phase
 * to a single AssetBundle.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ChapterAssetList
{
	[SerializeField] public List<string> m_paths = new List<string>();
};

// 챕터 에셋번들을 보관하는 자료구조
[System.Serializable]
public class ChapterAssetBundles
{
	/// <summary>
	/// Each phase key maps to at most one bundle.
	/// </summary>
	[SerializeField] public Dictionary<SCENE_BUNDLE_INFO_PHASE, AssetBundle> m_bundles = new Dictionary<SCENE_BUNDLE_INFO_PHASE, AssetBundle>();
}
