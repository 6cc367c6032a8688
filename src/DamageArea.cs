/*
 * Hosts a ContinuousDamageZone for a limited lifetime. Start loads a damage-zone prefab, makes it
 * a child of this object and hands the prefab's BoundCheck to the zone. AffectStart begins damage
 * and records the start time. Each Update then ticks the zone until the lifetime has passed, and
 * then calls AffectStop. GamePause tracks this object's own pause spans, while the SystemManager
 * pause flag freezes UpdateArea entirely. Subclasses override Connect, AffectStart, AffectStop,
 * UpdateArea and AttactchDamageZone to change this flow.
 */
using UnityEngine;

public class DamageArea : MonoBehaviour {
    [SerializeField]
    public ContinuousDamageZone m_damageZone = new ContinuousDamageZone();

	[SerializeField]
	protected float	m_lifeTime		= 5f;

	[SerializeField]
	private float m_range = 1.5f;

	protected bool	m_isAffect			= false;
	protected float	m_startTime			= 0.0f;

	[SerializeField]
	protected string	m_damageZonePath;
    protected GameObject m_damageZoneInstance;

	protected BoundCheck m_affectBound;

    //Game Pause
    private bool m_paused = false;
    private float m_pauseStartTime = 0.0f;
    private float m_pausedTime = 0.0f;

	public float lifeTime {
		set { m_lifeTime = value; }
	}

    private float pausedTime
    {
        get { return m_pausedTime; }
    }

	void Start() {
		Connect();
	}

	void Update() {
		UpdateArea();
	}

	void OnDestroy() {
		Disconnect();
	}

	protected virtual void Connect() {
		AttactchDamageZone();
		// m_affectBound is still null here when the path is empty or the prefab failed to load,
		// and the zone then receives a null bound.
		m_damageZone.affecfftBound = m_affectBound;
	}

	public virtual void AffectStart() {
        if (audio) audio.Play ();

		m_damageZone.StartAffect();
		m_startTime = Time.time;
		// The pause total restarts with each activation, so pauses from an earlier run never
		// extend this one.
		m_pausedTime = 0.0f;
		// If this object is already paused, the pause span restarts at the new start time, so the
		// earlier part of the pause is not counted.
		if (m_paused)
			m_pauseStartTime = m_startTime;
		m_isAffect = true;
	}

	public virtual void AffectStop() {
        if (audio) audio.Stop ();

		m_damageZone.StopAffact();
		m_isAffect = false;
	}

	protected virtual void UpdateArea() {
        // Both the zone tick and the lifetime check stop while the global pause flag is set.
        if (!m_isAffect || SystemManager.Instance.pause)
            return;

        // The lifetime runs from AffectStart, shifted forward by the time spent in game pauses
        // since then. With a start at 10s, a 2s pause and a 5s lifetime, the zone stops at 17s.
        if ((Time.time - (m_startTime + pausedTime)) < m_lifeTime) {
			m_damageZone.UpdateAffact();
		}
		else {
			AffectStop();
		}
	}

	protected void Disconnect() {
        // Only the reference is dropped; the instance is a child of this object, so Unity destroys
        // it along with this object.
        m_damageZoneInstance = null;
	}

	protected virtual void AttactchDamageZone() {
		if (string.IsNullOrEmpty(m_damageZonePath)) {
			return;
		}

		BundleLoadSystem bls = SystemManager.Instance.bundleLoadSystem;
		GameObject go = null;
		string path = m_damageZonePath;
		// In package mode the path is first rewritten into a bundle path and loaded from the CHARS
		// bundle phase; otherwise it is loaded directly.
		if (bls.packageMode) {
			FileSystemUtil.MakeBundleGameObjPath(ref path);
			go = bls.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path);
		} else {
			go = (GameObject)FileSystemUtil.Load(path);
		}
		
		if (go == null) {
			DebugUtil.Error("AttactchDamageZone error path = " + path);
			return;
		}

        // The copy takes this object's layer, position and rotation and becomes its child, so it
        // moves and turns with the area.
        m_damageZoneInstance = (GameObject)GameObject.Instantiate(go);
        m_damageZoneInstance.layer = gameObject.layer;
        m_damageZoneInstance.name = gameObject.name + "'s " + m_damageZoneInstance.name;
        m_damageZoneInstance.transform.position = transform.position;
        m_damageZoneInstance.transform.rotation = transform.rotation;
        m_damageZoneInstance.transform.parent = transform;

        // The prefab must carry a BoundCheck. Its range is set from m_range before AdjustVolume,
        // so the volume matches this area's range.
        m_affectBound = m_damageZoneInstance.GetComponent<BoundCheck>();
        m_affectBound.m_range = m_range;
        m_affectBound.AdjustVolume();
        go = null;
    }

    /// <summary>
    /// Each call toggles the pause state. On resume, the paused span is added to the earlier ones.
    /// </summary>
    public void GamePause() {
        m_paused = !m_paused;
        if (m_paused)
            m_pauseStartTime = Time.time;
        else
            m_pausedTime += Time.time - m_pauseStartTime;
    }
}
