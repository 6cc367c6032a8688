using UnityEngine;

// 무장 및 유료아이템류를 붙일 때 그에 대한 행동 처리.팝업, 평무기 둘다 이것을 상속.
// base일뿐, 실제 처리는 각각..

public partial class ItemBase : MonoBehaviour 
{
	// 기본 머테리얼로 되돌림.
	public virtual void ResetMaterial()
	{
		// Subclasses that support resetting must override this; the base version only breaks into
		// the debugger.
		DebugUtil.LogBreak("Undefined behaviour");
	}
}
