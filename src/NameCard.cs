using UnityEngine;

/// <summary>
/// 연결된 Character의 위치정보로 UI 캐릭터명을 표시하는 등의 부가요소를 제어한다. 
/// </summary>
public class NameCard : MonoBehaviour 
{
	float m_heightOffset;

	protected Transform m_centerboneTrans;
	protected BaseCharInfo m_Char;
	/// <summary>
	/// The world camera places the character on screen and the UI ray camera turns that screen
	/// point back into UI space.
	/// </summary>
	protected Camera mainCamera;	// UI camera를 사용하므로 이둘을 따로 둬야한다.
	protected Camera raycamera;

	protected Transform rayCameraT;
	protected Transform cardT;

	[SerializeField]
	protected SpriteText m_nameText;

	Vector3	m_groundPos = Vector3.zero;
	public Vector3 groundPos
	{
		get
		{
			return m_groundPos;
		}
	}
	
	[SerializeField]
	float m_screenZPos = 95f;
	
	Vector3 pos;
	Vector3 posLast;
	Vector3 charVP;
	
	public virtual void InitializeUI(BaseCharInfo linkChar, string strName)
	{
		// 카메라.
		mainCamera = Camera.main;
		raycamera = UIManager.instance.rayCamera;
		rayCameraT = raycamera.transform;
		cardT = transform;
		m_Char = linkChar;

		// 본 위치
		Animation char_anim = m_Char.actorCtrler.aniStateController.aniHandler.aniHandle;
		if(char_anim)
		{
			m_centerboneTrans = char_anim.transform.Find(Find_char_bone_names.Bone_String[(int)Find_char_bone_names.Bone.PelvisCenter]);

			// A missing pelvis bone, or one stuck at the origin, falls back to the character root.
			if(m_centerboneTrans==null || m_centerboneTrans.position == Vector3.zero)
			{
				// 현 캐릭터는 명시적인 Center가 없거나, CenterBone이 0,0,0으로 리셋되어있음. 이유는 모름
				// (애니매이션 씬 오브젝트는 true인데 숨겨지도록 에디터상에서 되어있는 캐릭터가 센터쪽만 이럼)
				// 여튼 이럴때는 보간을 통해 발 근처에 오므로 강제처리.
				m_centerboneTrans = ((UnityEngine.MonoBehaviour)m_Char).transform; 
			}

			// The label sits one collider height above the anchor; unregistered characters keep an
			// offset of 0.
			m_heightOffset = m_Char.actorCollider.height;
		}
		else
		{	//등록안된 캐릭은 그냥 캐릭 아래에 둔다.
			m_centerboneTrans = ((UnityEngine.MonoBehaviour)m_Char).transform; 
		}

		m_nameText.Text = strName;
	}

	
	void Update()
	{
		if(m_Char == null || m_centerboneTrans == null)
		{
			return;
		}
		m_groundPos = m_centerboneTrans.position;
		m_groundPos.y += m_heightOffset;
		pos = mainCamera.WorldToScreenPoint(m_groundPos);
		posLast = raycamera.ScreenToWorldPoint(pos);

		// Depth is fixed at m_screenZPos in front of the UI camera, so labels keep a steady
		// distance.
		posLast.z = rayCameraT.position.z + m_screenZPos;
	
		charVP = mainCamera.WorldToViewportPoint(m_centerboneTrans.position);
		// A negative viewport z means the character is behind the camera; the label is moved far
		// off screen.
		if(charVP.z < 0f)
		{
			posLast.y += 10000f;	// 각도를 너부나게 돌려서 보이지 않는 경우 화면에서 빼버림.
		}

		cardT.position = posLast;
		cardT.rotation = rayCameraT.rotation;
	}
	
	void UpdateTransform()
	{
	}

	public virtual void Hide(bool value)
	{
		if(m_nameText != null)
		{
			foreach (Renderer ren in m_nameText.GetComponentsInChildren<Renderer>())
			{
				ren.enabled = !value;
			}
		}
	}
}
