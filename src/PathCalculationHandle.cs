using UnityEngine;

// The state of a path worked out over a few frames.
public enum PathCalcState
{
	Invalid = 0,
	PathNotCalculated = Invalid,
	Calculated,
	PathCalculated = Calculated,
	InCalculatedFaild,
	PathCalculatedFailed = InCalculatedFaild,
	FAILED = InCalculatedFaild,
}

// A path being calculated: where it goes, the path found and how far the work has got.
public class PathCalculationHandle
{
	public PathCalcState m_state = PathCalcState.Invalid;
	public Vector3 m_pathDest;
	public NavMeshPath m_path = new NavMeshPath();
}
