// DES-CBC (PKCS7) of UTF-8 text to Base64 and back, with the 8-character key and vector PacketDef gives.
using System;
using System.Text;

namespace Common.Security
{
	/// <summary>
	/// Each call builds a fresh provider from the stored key and vector and disposes of it, so one
	/// instance serves any number of calls.
	/// </summary>
	public class DES
	{
		private byte[] m_key;
		private byte[] m_vector;

		public DES(string key, string vector)
		{
			// Key and vector must each be 8 bytes, as the DES provider requires; ASCII turns any
			// non-ASCII character into '?'.
			m_key = Encoding.ASCII.GetBytes(key);
			m_vector = Encoding.ASCII.GetBytes(vector);
		}

		public string Encrypt(string plain)
		{
			byte[] data = Encoding.UTF8.GetBytes(plain);
			using (System.Security.Cryptography.DES des = Create())
				return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
		}

		public string Decrypt(string cypher)
		{
			// Text that is not Base64, or that decrypts to bad padding, throws here instead of
			// returning.
			byte[] data = Convert.FromBase64String(cypher);
			using (System.Security.Cryptography.DES des = Create())
				return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
		}

		private System.Security.Cryptography.DES Create()
		{
			System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create();
			des.Key = m_key;
			des.IV = m_vector;
			return des;
		}
	}
}
