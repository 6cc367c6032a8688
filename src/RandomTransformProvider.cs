using System.Collections.Generic;
using UnityEngine;

public class RandomTransformProvider : MonoBehaviour {
	List<Transform> m_childTransformList = new List<Transform>();

	public int count												{ get { return m_childTransformList.Count; } }

	void Start () {
		// 자식 Transform 가져오기
		for (int i = 0, count = transform.childCount; i < count; i++) {
			m_childTransformList.Add(transform.GetChild(i));
		}
	}
	
	/// <summary>
	/// Each call removes and destroys one child, so the count shrinks; calling it with a count of
	/// zero throws.
	/// </summary>
	public void RandomPop (ref Transform rTrans) {
		// 랜덤하게 뽑기
		int index = Random.Range(0, count);
		Transform popTrans = m_childTransformList[index];
		m_childTransformList.Remove(popTrans);

		// transform 정보 설정
		rTrans.position = popTrans.position;
		rTrans.rotation = popTrans.rotation;

		// 이 오브젝트 더 이상 필요 없으므로 파괴
		Destroy(popTrans.gameObject);
	}
}
