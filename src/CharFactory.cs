using UnityEngine;

/// <summary>
/// 캐릭터를 생성하는 팩토리 클래스
/// </summary>
public class CharFactory: MonoBehaviour {


	[SerializeField]
	string[] m_pc_Path = new string[4];
	
	#region Create_Function
	/// <summary>
	/// pc캐릭터를 로딩	
	/// </summary>
	/// <returns>
	/// The player.
	/// </returns>
	/// <param name='idJob'>
	/// Id job.
	/// </param>
	public bool CreateChar(PC_JOB idJob)
	{
		string path;
		// PC_JOB values start at 1, so job 1 uses m_pc_Path[0]. The four default slots cover jobs
		// 1 to 4.
		path = "Data/Common/Prefabs/Char/PC/" + m_pc_Path[ (int)idJob -1 ];
		Object loadObj = null;
		loadObj = FileSystemUtil.Load ( path ); 
		GameObject obj = ( GameObject )Instantiate(loadObj);

		SystemManager.Instance.userInfo.SelectUserChar(obj);

		return( true );
	}
	#endregion
}
