// Currency a skill level-up is paid with, sent as cashType of the skillLevelUp request (same values as PaymentType).
public enum CASH_TYPE
{
	CASH_TYPE_LEAF = (int)PaymentType.Leaf,
	CASH_TYPE_CARAMEL = (int)PaymentType.Caramel,
}
