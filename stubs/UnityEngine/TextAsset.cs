// Stand-in for UnityEngine.TextAsset: a data file's bytes and their UTF-8 text.
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this(string.Empty) { }

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		// How the stand-in makes one from a file's or a bundle entry's bytes.
		public TextAsset(string assetName, byte[] bytes)
		{
			name = assetName;
			m_bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

		public string text { get { return DecodeText(m_bytes); } }

		public override string ToString() { return text; }

		// UTF-8 unless a byte order mark says otherwise; the mark itself is dropped.
		internal static string DecodeText(byte[] data)
		{
			if (data == null || data.Length == 0)
				return string.Empty;
			using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
				return reader.ReadToEnd();
		}
	}
}
