public class ImmortalNpcInfo : NpcInfo
{
	// 체력 닳지 않음
	public override void DecreaseHP(int dec)
	{
		parameter.curHP = 1000;
	}
}
