/// <summary>
/// Holds a source string and a destination string together as one pair of plain public fields.
/// </summary>
public class DBCopy
{
    public string szSrc;
    public string szDest;
}
