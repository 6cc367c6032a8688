/// <summary> 버프 아이콘 텍스쳐</summary>
public class Buff_IconTexture 
{
	//격공
	//부슬부슬
	public static string[] path =
	{
	  "Data/Common/Textures/UI/Icon/Skill/big/new/p-003",
	  "Data/Common/Textures/UI/Icon/Skill/big/new/p-006",
	};
}
