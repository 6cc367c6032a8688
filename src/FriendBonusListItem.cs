using UnityEngine;

public class FriendBonusListItem : MonoBehaviour {
	/// <summary>
	/// 보여줄 텍스트
	/// </summary>
	[SerializeField] SpriteText		m_text;

	/// <summary>
	/// 프렌드 보너스 경험치 설정
	/// </summary>
	/// <param name="data">프렌드 보너스 경험치 수신 데이터</param>
	public void SetFriendExpBonus(RecvFriendBonusList data)
	{
		var ui_stringTable	=	DefaultDBAccessor.Instance.UIStringTable;

		// Row 4001 is a format: {0} is the friend's name, {1} is the bonus exp.
		var row		=	ui_stringTable.GetPreloadedRow(4001);

		string text	=	string.Format(row.text, data.name, data.fExp);

		// Adjusts the Korean particles to fit the name that was put in.
		PostpositionProcesser.ConvertString(ref text);

		// 텍스트에 사용자 이름 및 경험치 양 링크 후 적용
		m_text.Text	=	text;
	}
}
