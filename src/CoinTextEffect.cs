/*
 * Shows animated coin-amount text taken from an effect pool: it plays its text animation and a
 * sound, puts itself to sleep when the animation ends, and wakes again through ResetForReUse.
 * isUsable reports the sleeping state, which tells the pool the object can be handed out again.
 */
using UnityEngine;

public class CoinTextEffect : PoolableEffect 
{
    /// <summary>
    /// Pitch variation passed to SoundManager for the coin sound.
    /// </summary>
    const float c_soundRandomPitchRange = 0.2f;

	[SerializeField]
	private SpriteText m_text;
    [SerializeField]
    private VertexAlphaChanger m_alphaChanger;

    private bool m_stopped = false;

    public string Text
    {
        get { return m_text.Text; }
        set { m_text.Text = value; }
    }

    public override bool isUsable
    {
        get { return m_stopped; }
    }
	
	void Start()
	{
        BundleLoadSystem _bundleSystem = SystemManager.Instance.bundleLoadSystem;
        MeshRenderer _mr = GetComponentInChildren<MeshRenderer>();
        if (_bundleSystem.packageMode && _mr && _mr.sharedMaterial)
        {
            // In package mode the material's shader is looked up again by name and reassigned.
            _mr.sharedMaterial.shader = Shader.Find(_mr.sharedMaterial.shader.name);
        }

        Play();
	}

    private void Play()
    {
        if (!m_text.animation.isPlaying)
        {
            m_text.animation.Play();
        }
        SoundManager.Instance.PlayAudioClip(audio.clip, Vector3.zero, audio.volume, 0f, c_soundRandomPitchRange);
    }

	void Update()
	{
		// Checked every frame; the first frame after the animation finishes sends the effect back
		// to the pool.
		if(!m_stopped && !m_text.animation.isPlaying)
		{
            SleepToPool();
		}
	}

    public override void SleepToPool()
    {
        m_text.animation.Stop();
        enabled = false;
        m_alphaChanger.enabled = false;
        m_text.animation.enabled = false;
        m_text.renderer.enabled = false;
        m_stopped = true;
        // The sleeping text is moved 2000 units up instead of being deactivated.
        transform.Translate(Vector3.up * 2000);
    }

    public override void ResetForReUse()
    {
        enabled = true;
        m_alphaChanger.enabled = true;
        m_text.animation.enabled = true;
        m_text.renderer.enabled = true;
        // Clearing m_stopped makes isUsable false, so the pool will not hand it out while it
        // plays.
        m_stopped = false;
        Play();
    }

}
