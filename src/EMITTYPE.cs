/// <summary>
/// Enumerates emission shape kinds, numbered consecutively from zero starting at POINT.
/// </summary>
public enum EMITTYPE
{
	POINT = 0,
	BOX,
	SPHERE,
	CIRCLE,
	LINE
}
