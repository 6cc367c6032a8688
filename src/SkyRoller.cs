using UnityEngine;

public class SkyRoller : MonoBehaviour {
    [SerializeField]
    float           m_rotateAanglePreSecond = 0.1f;

	// Update is called once per frame
	void Update () {
        // The speed is in degrees per second, around the object's own up axis.
        transform.Rotate( transform.up, m_rotateAanglePreSecond * Time.deltaTime );
	}
}
