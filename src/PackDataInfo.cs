/// <summary>
/// One file inside a pack: its size in bytes and its path under the bundle root.
/// </summary>
public class PackDataInfo
{
	public int m_size;
	public string m_path;
}
