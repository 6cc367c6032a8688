/*
 * Computes a NavMesh path across several frames and reports the outcome through a callback.
 * ProcesssTestPoint starts TestPath on a shared handle and waits frame by frame until its state
 * leaves PathNotCalculated. It then calls back with its original arguments and the handle.
 */
using UnityEngine;
using System.Collections;

public class NavigationUtility : MonoBehaviour
{
	public IEnumerator ProcesssTestPoint( Vector3 src, Vector3 dest, float radiusMin, float radiusMax, int layMask, TestNavPointCallBack cb )
	{
    // NVMesh.SamplePostion 이 너무 느려서 Coroutine 을 만들었다
    // Off(우리가 사용하지 않는시간) Mesh 로부터 가장 가까운 Navigation 가능한 지점을 산출한다.
    
		PathCalculationHandle handle = new PathCalculationHandle();
		// StartCoroutine runs TestPath up to its first yield at once, so the state is already
		// PathNotCalculated before the loop checks it.
		StartCoroutine( TestPath( handle, src, dest, layMask ) );
		
		while( handle.m_state == PathCalcState.PathNotCalculated )
		{
			yield return new WaitForEndOfFrame();
		}
		
		cb( src, dest, radiusMin, radiusMax, handle );
	}
	
	IEnumerator TestPath( PathCalculationHandle pathCalcHandle, Vector3 src, Vector3 dest, int layMask )
	{
		pathCalcHandle.m_state = PathCalcState.PathNotCalculated;
		pathCalcHandle.m_pathDest = dest;
		
		yield return new WaitForEndOfFrame();
		
		if( NavMesh.CalculatePath( src, pathCalcHandle.m_pathDest, layMask, pathCalcHandle.m_path ) )         // 계산 시간
		{  
			pathCalcHandle.m_state = PathCalcState.PathCalculated;
			yield break;
		}
		
		yield return new WaitForEndOfFrame();
		
		// When the full path fails, the destination becomes the point where a NavMesh raycast from
		// src toward dest stopped, and the path is retried to that nearer point.
		NavMeshHit hit = new NavMeshHit();
		NavMesh.Raycast( src, dest, out hit, layMask );
		pathCalcHandle.m_pathDest = hit.position;
		
		yield return new WaitForEndOfFrame();
		
		if( NavMesh.CalculatePath( src, pathCalcHandle.m_pathDest, layMask, pathCalcHandle.m_path ) )         // 계산 시간
		{  
			pathCalcHandle.m_state = PathCalcState.PathCalculated;
			yield break;
		}
			
		DebugUtil.Log("path state = " + pathCalcHandle.m_path.status, false);
		pathCalcHandle.m_state = PathCalcState.PathCalculatedFailed;
	}
	
	/// <summary>
	/// The callback receives the unchanged src and dest; any adjusted target is in
	/// handle.m_pathDest.
	/// </summary>
	public delegate void TestNavPointCallBack( Vector3 srcPoint, Vector3 dest, float radiusMin, float radiusMax, PathCalculationHandle handle );
}
