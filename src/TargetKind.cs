// Android store the build targets, as SystemManager.m_AndroidTargetType holds it (1 market, 2 SK T store).
public enum TargetKind
{
	AndroidMarket = 1,
	SKT = 2,
}
