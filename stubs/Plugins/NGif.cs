// Stand-in for the NGif GIF decoder library (NGif.GifDecoder): reads the GIF header for the image size; the image is a blank placeholder texture of that size.
using System.IO;
using UnityEngine;

namespace NGif
{
	public class GifDecoder
	{
		const int STATUS_OK = 0;
		const int STATUS_FORMAT_ERROR = 1;
		const int STATUS_OPEN_ERROR = 2;

		int m_status = STATUS_OPEN_ERROR;
		int m_width;
		int m_height;

		public int Read(Stream inStream)
		{
			byte[] header = new byte[10];
			int read = inStream == null ? 0 : inStream.Read(header, 0, header.Length);
			if (inStream == null)
				m_status = STATUS_OPEN_ERROR;
			else if (read < header.Length || header[0] != 'G' || header[1] != 'I' || header[2] != 'F')
				m_status = STATUS_FORMAT_ERROR;
			else
			{
				m_width = header[6] | (header[7] << 8);
				m_height = header[8] | (header[9] << 8);
				m_status = STATUS_OK;
			}
			return m_status;
		}

		// The first frame: null when the data was not a GIF.
		public Texture2D GetImage()
		{
			if (m_status != STATUS_OK)
				return null;
			return new Texture2D(m_width, m_height);
		}
	}
}
