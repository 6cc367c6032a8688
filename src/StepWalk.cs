using UnityEngine;

// Moves a character by its animation's steps: while a foot is planted, the distance it slides back
// under the body is how far the body goes forward.
[System.Serializable]
public class StepWalk
{
	[SerializeField]
	private float m_stepScale = 1.0f;

	private int m_footIndex = 0;		// 0 left foot, 1 right foot
	private Vector3 m_lastFootPos;
	private bool m_hasLastFoot = false;
	private Vector3 m_delta = Vector3.zero;

	public Vector3 delta
	{
		get { return m_delta; }
	}

	public void InitTowIndex(int footIndex, Transform self)
	{
		m_footIndex = footIndex & 1;
		m_hasLastFoot = false;
		m_delta = Vector3.zero;
	}

	public void ChangeFoot()
	{
		m_footIndex = 1 - m_footIndex;
		m_hasLastFoot = false;
	}

	public void UpdateDelta(Animation ani, Transform self, Vector3 forward)
	{
		m_delta = Vector3.zero;
		if (ani == null || self == null)
			return;

		Find_char_bone bone = (m_footIndex == 0) ? Find_char_bone.leftfoot : Find_char_bone.rightfoot;
		Transform foot = ani.transform.Find(Find_char_bone_names.Bone_String[(int)bone]);
		if (foot == null)
			return;

		Vector3 footPos = self.InverseTransformPoint(foot.position);
		if (m_hasLastFoot)
		{
			float step = m_lastFootPos.z - footPos.z;
			if (step > 0.0f)
				m_delta = forward.normalized * step * m_stepScale;
		}
		m_lastFootPos = footPos;
		m_hasLastFoot = true;
	}
}
