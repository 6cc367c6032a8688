/*
 * Rotating guard laser. Activate grows the Lazer with StartRotate as its grow-up callback, so
 * rotation begins only once the beam reaches full length. Update then turns m_lazerRoot about
 * world up by m_rotateDegree per m_updateInterval. After a full 360 degrees it shrinks the laser
 * with OnLazerEnd as the callback, which destroys this object.
 */
using UnityEngine;

[System.Serializable]
public class VisionGuardSetting
{
    public float m_rotateInterval = 0.033f;
    public float m_rotateDegree = 1.0f;
    public LazerSetting m_setting = new LazerSetting();
}

public class VisionGuard : MonoBehaviour {

    [SerializeField]  private bool m_autoActivate = false;
    [SerializeField] private float m_updateInterval = 0.033f;
    [SerializeField] private float m_rotateDegree = 1.0f;
    private bool m_rotate = false;
    [SerializeField] private Transform m_lazerRoot;
    [SerializeField] private Lazer m_lazer;
    private float m_lastUpdateTime = 0.0f;
    private float m_totalRotate = 0.0f;


	// Use this for initialization
	void Start () {
        if (m_autoActivate)
        {
            // Auto-activation always uses the Guard identity and the serialized settings.
            Activate(Char_Identity.Guard);
        }
	}

    public void Activate(Char_Identity ownerIdentity)
    {
        m_lazer.GrowUp(ownerIdentity, StartRotate);
    }

    public void Activate(Char_Identity ownerIdentity,VisionGuardSetting setting)
    {
        m_updateInterval = setting.m_rotateInterval;
        m_rotateDegree = setting.m_rotateDegree;

        m_lazer.GrowUp(ownerIdentity, StartRotate, setting.m_setting);
    }
	
    private void StartRotate()
    {
        m_lastUpdateTime = Time.time;
        m_rotate = true;
    }

	// Update is called once per frame
	void Update () {
        if (m_rotate == false)
            return;
        else if (m_totalRotate >= 360.0f)
        {
            // The same call still reaches the timed step, so one more turn can follow StopRotate.
            // With 1 degree steps the total can end at 361.
            StopRotate();
        }

        float curTime = Time.time;
        if (curTime - m_lastUpdateTime < m_updateInterval)
            return;

        m_lastUpdateTime = curTime;

        // Rotation is in world space, so the root's own tilt does not change the spin axis.
        m_lazerRoot.Rotate(Vector3.up, m_rotateDegree, Space.World);
        m_totalRotate += m_rotateDegree;
	}


    private void StopRotate()
    {
        m_rotate = false;
        m_lazer.GrowDown(OnLazerEnd);
    }

    private void OnLazerEnd()
    {
        Destroy(gameObject);
    }
}
