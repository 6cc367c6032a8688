using System.Collections;
using UnityEngine;

public class DirectionIndicatorController : MonoBehaviour
{
	[SerializeField]
	private UIPanel m_mainPanel = null;

	[SerializeField]
	private GameObject m_arrowObject = null;
	[SerializeField]
	private XYScaleBouncing m_arrowBouncing = null;

	// Look Pointer
	[SerializeField]
	private string m_lookPointerPath;

	#region Member Variables
	private Transform m_directionFrom;
	private Transform m_directionTo;
	private float m_minDistance;

	private GameObject m_lookPointer;
	private Transform m_arrowFromTrans;

	private bool m_arrowRendEnabled = true;
	#endregion

	private void OnDisable()
	{
		// Clearing the targets makes the DirectionUpdate loop exit on its next frame.
		m_directionFrom = null;
		m_directionTo = null;
	}

	/// <summary>
	/// 패널을 보이게 하고 화살표 정보를 갱신하기 시작한다
	/// </summary>
	/// <param name="from">From Transform</param>
	/// <param name="to">To Transform</param>
	/// <param name="minDist">화살표 표시 최소 거리</param>
	public void Show(GameObject from, GameObject to, float minDist)
	{
		m_mainPanel.BringIn();

		// 카메라를 움직일 때 까지 미니맵 방식의 시야를 수행
		Show3DPointer(SystemManager.Instance.characterSceneMain.mainPC.gameObject);

		m_directionFrom = from.transform;
		m_directionTo = to.transform;
		m_minDistance = minDist;
		// Started by name so Hide can stop it with StopCoroutine("DirectionUpdate").
		StartCoroutine("DirectionUpdate");

		// 화살표가 움직인다
		m_arrowBouncing.Running = true;
	}

	/// <summary>
	/// 방향 화살표 정보를 갱신한다
	/// </summary>
	/// <returns></returns>
	private IEnumerator DirectionUpdate()
	{
		while (true)
		{
			if (m_directionFrom == null || m_directionTo == null)
				break;

			Vector3 wFrom = m_directionFrom.position;
			Vector3 wTo = m_directionTo.position;

			// Y is flattened so the 3D pointer turns only around the vertical axis.
			Vector3 pFrom = wFrom; pFrom.y = 0;
			Vector3 pTo = wTo; pTo.y = 0;
			Vector3 dir = (pTo - pFrom);
			m_lookPointer.transform.rotation = Quaternion.FromToRotation(Vector3.forward, dir);
			m_lookPointer.transform.position = m_arrowFromTrans.position;

			Camera mainCam = Camera.main;
			Camera raycamera = UIManager.instance.rayCamera;
			// Projects the target to screen space through the main camera, then back into the UI
			// ray camera's world, pinning the arrow on the target's screen position at z 0.
			Vector3 to = mainCam.WorldToScreenPoint(wTo);
			Vector3 toLast = raycamera.ScreenToWorldPoint(to);
			toLast.z = 0;
			m_arrowObject.transform.position = toLast;

			// The distance check uses full 3D positions, not the flattened ones.
			bool showArrow = (wFrom - wTo).magnitude >= m_minDistance;
			EnableArrowRenderer(showArrow);

			yield return null;
		}

	}

	private IEnumerator DirectionUpdate_old()
	{
		while (true)
		{
			if (m_directionFrom == null || m_directionTo == null)
				break;

			Transform trans = m_arrowObject.transform;

			Vector3 wFrom = m_directionFrom.position;
			Vector3 wTo = m_directionTo.position;

			Camera mainCam = Camera.main;
			Vector3 from = mainCam.WorldToScreenPoint(wFrom);
			Vector3 to = mainCam.WorldToScreenPoint(wTo);

			// Z가 -라면 Z축이 반대방향에 위치하는 것. 화면의 x,y는 화면의 정중앙이 0,0이므로 값이 어긋난다. 이를 보정해준다.
			if (to.z < 0)
				to *= -1;

			Vector3 dir = to - from;
			trans.localRotation = Quaternion.FromToRotation(Vector3.up, new Vector3(dir.x, dir.y));

			bool showArrow = (wFrom - wTo).magnitude >= m_minDistance;
			EnableArrowRenderer(showArrow);

			yield return null;
		}

	}

	/// <summary>
	/// 방향 화살표 정보를 갱신하고 패널을 숨긴다
	/// </summary>
	public void Hide()
	{
		StopCoroutine("DirectionUpdate");

		m_mainPanel.Dismiss();

		Hide3DPointer();

		m_arrowBouncing.Running = false;
	}

	#region Look Pointer Path
	public void Show3DPointer(GameObject fromObj)
    {
		// Any earlier pointer is destroyed first, so repeated Show calls keep one instance.
		Hide3DPointer();

		// 프리팹 로딩
		string path = m_lookPointerPath;
		GameObject src = (GameObject)FileSystemUtil.Load(path);
		m_lookPointer = Instantiate(src) as GameObject;
		Transform trans = m_lookPointer.transform;
		m_arrowFromTrans = fromObj.transform;
		trans.localPosition = Vector3.zero;

		Animation anim = m_lookPointer.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;

		// 메모리 정리
		src = null;
	}

	public void Hide3DPointer()
	{
		if (m_lookPointer != null)
		{
			Destroy(m_lookPointer);
			m_lookPointer = null;
		}
	}
	#endregion

	/// <summary>
	/// 화살표 렌더러 비활성화. 조건문 없이 활성화 시키면 계속 랜더를 수행하므로 일단 조건문 처리
	/// </summary>
	private void EnableArrowRenderer(bool value)
	{
		// Renderers are switched only when the value changes, avoiding a component search every
		// frame.
		if (m_arrowRendEnabled != value)
		{
			m_arrowRendEnabled = value;

			Renderer[] arrow = m_arrowObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in arrow)
				rend.enabled = value;

			// LookPointer도 처리
			if (m_lookPointer != null)
			{
				Renderer[] lookPointerRend = m_lookPointer.GetComponentsInChildren<Renderer>();
				foreach (Renderer rend in lookPointerRend)
					rend.enabled = value;
			}
		}
	}
}
