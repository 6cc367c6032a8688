/*
 * In package mode, waits until more than one second has passed since Start, then polls
 * BundleSceneManager each frame for the material named m_matName. It puts that material on the
 * target skinned renderer as its shared material. Clearing m_initTime after a successful
 * assignment stops all further polling, so the swap happens at most once per component.
 */
using UnityEngine;

public class BundleMaterialSupport : MonoBehaviour
{
	/// <summary>
	/// Zero means either Start has not run yet or the material was already applied; Update does
	/// nothing in both cases.
	/// </summary>
	private float		m_initTime = 0;

	[SerializeField]
	private	SkinnedMeshRenderer	m_targetRenderer = null;
    [SerializeField]
    private string m_matName = null;
    private Material m_mat = null;

    /// <summary>
    /// Seconds to wait after Start before the first lookup.
    /// </summary>
    private float m_matSetDelay = 1.0f;

	void	Start()
	{
		m_initTime = Time.realtimeSinceStartup;
	}

	void	Update()
	{
		if (enabled == false)
        {
			return;
        }

        if (SystemManager.Instance.bundleLoadSystem.packageMode && m_targetRenderer && m_targetRenderer.enabled && m_initTime != 0)
        {
            float elapsedTime = Time.realtimeSinceStartup - m_initTime;

            // Scene読み込み中はobject.Instantiateに失敗するので少し待つ
            if (elapsedTime > m_matSetDelay)
            {
                // When no loaded material has that name, m_mat is left unchanged and the lookup
                // repeats next frame.
                SystemManager.Instance.bundleSceneManager.GetLoadedMaterial(m_matName, ref m_mat);

                if (m_mat != null)
                {
                    m_targetRenderer.sharedMaterial = m_mat;
                    m_initTime = 0;
                }
            }
        }
	}
}
