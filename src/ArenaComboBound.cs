// A band of combo counts (min..max, both included) sharing one combo bonus.
[System.Serializable]
public class ArenaComboBound
{
	public int min;
	public int max;
}
