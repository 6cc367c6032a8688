using UnityEngine;
using System.IO;

public delegate void WirteStateUpdateCB(float progress);

/// <summary>
/// Path and file helpers under FileSystemUtil.
/// </summary>
public class BaseFileSystemUtil : MonoBehaviour
{
	const int c_writeChunk = 64 * 1024;

	/// <summary>
	/// "a/b.png" gives "b".
	/// </summary>
	public static string GetFileName( string path )
	{
		return Path.GetFileNameWithoutExtension( path );
	}

	/// <summary>
	/// "a/b.png" gives "b.png": the extension is not cut.
	/// </summary>
	public static string GetFileNameNocast( string path )
	{
		return Path.GetFileName( path );
	}

	/// <summary>
	/// "Dir/Model" gives "Dir"; a path with no folder gives an empty string.
	/// </summary>
	public static string GetDirectory( string path )
	{
		int pos = path.Replace( '\\', '/' ).LastIndexOf( '/' );
		return pos < 0 ? string.Empty : path.Substring( 0, pos );
	}

	public static ENUM_DATA_TYPE GetDataTypeByExtension( string path )
	{
		switch( Path.GetExtension( path.Trim() ).ToLowerInvariant() ) {
		case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif":
			return ENUM_DATA_TYPE.EDT_TEXTURE;
		case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff":
			return ENUM_DATA_TYPE.EDT_SOUND;
		case ".txt": case ".xml": case ".bytes": case ".csv": case ".json":
			return ENUM_DATA_TYPE.EDT_TEXT;
		case ".fbx": case ".obj":
			return ENUM_DATA_TYPE.EDT_MODEL;
		case ".prefab":
			return ENUM_DATA_TYPE.EDT_GO;
		case ".mat":
			return ENUM_DATA_TYPE.EDT_MAT;
		case ".anim":
			return ENUM_DATA_TYPE.EDT_ANIM;
		case ".unity":
			return ENUM_DATA_TYPE.EDT_SCENE;
		case ".ttf": case ".otf": case ".fontsettings":
			return ENUM_DATA_TYPE.EDT_FONT;
		case ".exr":
			return ENUM_DATA_TYPE.EDT_LMAP;
		}
		return ENUM_DATA_TYPE.EDT_UNKNOWN;
	}

	public static void WriteAllBytes( string path, byte[] bytes )
	{
		File.WriteAllBytes( path, bytes );
	}

	/// <summary>
	/// Writes size bytes of bytes from offset into path, telling cb the share written after each chunk.
	/// </summary>
	public static void WriteAllBytesOffset( string path, byte[] bytes, WirteStateUpdateCB cb, FileMode mode, int offset, int size )
	{
		using( FileStream stream = new FileStream( path, mode, FileAccess.Write ) ) {
			int written = 0;
			while( written < size ) {
				int count = System.Math.Min( c_writeChunk, size - written );
				stream.Write( bytes, offset + written, count );
				written += count;
				if( cb != null ) {
					cb( (float)written / size );
				}
			}
		}
	}
}
