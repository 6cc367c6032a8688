using UnityEngine;

/// <summary>
/// Fire breath from both hands. Each hand gets its own effect, and one damage zone is shared.
/// </summary>
public class MainbotFire : BlackFatmanFyah
{
	private ComplexEffect m_fireEffect2;

	// 왼손 오른손 모두 불을 내뿜을 예정이므로 본을 두개 찾아서 이펙트와 dps가 들어가는 object 배치한다.
	private Transform m_fireBone2;
	public override void FindFireBone()
	{
		// The bones are looked up only once.
		if(m_fireBone != null)
			return;

		Animation ani = this.ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle;

		AnimationEventConnector eventConnector = ani.GetComponent<AnimationEventConnector>();
		m_fireBone = eventConnector.GetCharBone(Bone_ID.lFingerA);
		m_fireBone2 = eventConnector.GetCharBone(Bone_ID.rFingerA);
	}

	/*본으로 트랜스폼을 따라가는 이펙트를 만들 떄는
	우선 busy로 파티클을 돌려놓은 후 위치를 적용시키면 파티클은 생성되있으나, 생성 될 때
	파티클이 날아갔다가 본의 위치로 와서 돌게 되므로 파티클 스타트 시에 ownerTransform을 읽어오게 된다*/
	public override void RunComlexEffect()
	{
		GameObject complexObj = ComplexEffect.Generate(Vector3.zero, Quaternion.identity, m_aniEffectPaths[0]);
		Vector3 scale = ownerChar.transform.localScale;
		complexObj.transform.localScale = scale;

		m_fireEffect = complexObj.GetComponent<ComplexEffect>();
		// 파티클의 트랜스폼 값을 읽는다.
		m_fireEffect.Init();

		m_fireEffect.transform.parent = m_fireBone;	// 본의 하위에 들어갈 경우
		// 뼈대의 로컬을 바라보는 방향은 X축 위쪽
		// Z축이 이펙트를 따라가는 방향이다.
		// 이펙트가 Z축의 반대 방향을 바라보게 될 것이다.
		Quaternion localRotate = Quaternion.identity;
		// This aims the effect's Z axis along the bone's firing direction. Both hands use the same
		// rotation.
		localRotate.eulerAngles = new Vector3(0, 270.0f, 180.0f);

		// 3d max에서 소환된 box파티클 안에 있는 실제 움직이는 fireball 파티클을
		// Z축을 바라보게 하기 위해 이펙트 본에서 180도 회전시켜 주앗다.
		m_fireEffect.transform.localRotation = localRotate;

		m_fireEffect.transform.localPosition = new Vector3(-0.0005f, 0.0025f, 0);

		// The effect is built inactive and is switched on in StartFire.
		complexObj.SetActive(false);

		// The copy is made from the fully set up first effect, so it inherits the scale and
		// initial state before being moved onto the right-hand bone.
		GameObject complexObj2 = (GameObject)Object.Instantiate(complexObj);
		m_fireEffect2 = complexObj2.GetComponent<ComplexEffect>();
		m_fireEffect2.transform.parent = m_fireBone2;	// 본의 하위에 들어갈 경우
		m_fireEffect2.transform.localRotation = localRotate;
		m_fireEffect2.transform.localPosition = new Vector3(-0.0005f, 0.0025f, 0);

		complexObj2.SetActive(false);
	}

	protected override void StartFire()
	{
		PlaySoundFx();
		m_fireDamageZone.StartAffect();
		// 왼손 이펙트 파티클 재생
		m_fireEffect.gameObject.SetActive(true);
		// 오른손 이펙트 파티클 재생
		m_fireEffect2.gameObject.SetActive(true);
		// base.StartFire() 이건 두마리로 파티클을 늘리게 될경우 불줄기 트랜스폼 정보를 찾을 수 없으므로 둘 다 대입한다.
		// 상태 갱신
		this.m_curPhase = FatmanFyahPhase.StartFiring;
	}

	protected override void StopFire()
	{
		// Each part is checked for null because StopFire can run before RunComlexEffect has made
		// the effects.
		if(m_fireDamageZone != null)
			m_fireDamageZone.StopAffact();

		if(m_fireEffect)
		   m_fireEffect.ParticleLoopOff();

		// 오른손 파티클도 컷
		if(m_fireEffect2)
			m_fireEffect2.ParticleLoopOff();

		m_curPhase = FatmanFyahPhase.Stopfiring;
	}
}
