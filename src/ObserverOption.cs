// Agro values a trigger hands a spawned character's combat data: NOT_PARAMETER_UPDATE adds none.
public static class ObserverOption
{
	public const int NOT_PARAMETER_UPDATE = 0;
}
