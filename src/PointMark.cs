using UnityEngine;

// Marks the point the player told the character to walk to: shown there until the walk stops.
public class PointMark : MonoBehaviour
{
	void Awake()
	{
		SetRanderStateAll(false);
	}

	public void SetPos(Vector3 pos)
	{
		transform.position = pos;
		SetRanderStateAll(true);
	}

	public void Stop()
	{
		SetRanderStateAll(false);
	}

	public void SetRanderStateAll(bool on)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = on;
	}
}
