/*
 * Wraps LitJson to convert between JSON text and objects. MappingToObject and the static
 * MapToObject both log a failure and return default(T) instead of throwing. MappingToJson
 * serializes an object and keeps the result for GetWriterString. SetJSONText and AddData create
 * the LitJson reader and writer, and the Clear methods drop them.
 */
using UnityEngine;

using System;
using LitJson;

namespace midetorJson
{
	public class midetorJSON
	{
		/* Ex) Packed Text ---------------------
		 * 
		 * {"PlayerData":[{"id":"100","data":"test1"},{"id":"200","data":"test2"}]}}
		 * 
		 * ------------------------------------- */

		private LitJson.JsonReader m_jsReader = null;
		private LitJson.JsonWriter m_jsWriter = null;

		private string m_strWriter;
		private string m_strReader;

		// 생성자
		public midetorJSON()
		{
			m_strWriter = string.Empty;
			m_strReader = string.Empty;
		}

		/// <summary>
		/// Only drops the references; the stored reader and writer strings are kept.
		/// </summary>
		public void Clear()
		{
			if (m_jsReader != null)
			{
				m_jsReader = null;
			}

			if (m_jsWriter != null)
			{
				m_jsWriter = null;
			}
		}

		public void ClearWriter()
		{
			if (m_jsWriter != null)
			{
				m_jsWriter = null;
			}
		}

		public void ClearReader()
		{
			if (m_jsReader != null)
			{
				m_jsReader = null;
			}
		}

		public void AddData( string data )
		{


			LitJson.JsonData jsonData = new LitJson.JsonData();
			int testNumber = 1;
			string testText = "Data2";
			string dataText = data;
			jsonData.Add(testNumber);
			jsonData.Add(testText);
			jsonData.Add(dataText);

			try
			{
				// 그대로 Write하거나
				m_jsWriter = new JsonWriter ();
				// Builds {"TestStruct":{"var1":1,"var2":"Data2"}} and logs it; any LitJson error
				// is caught and logged rather than thrown.
				m_jsWriter.WriteObjectStart ();
				m_jsWriter.WritePropertyName ("TestStruct");
				m_jsWriter.WriteObjectStart ();
				m_jsWriter.WritePropertyName ("var1");
				m_jsWriter.Write (testNumber);
				m_jsWriter.WritePropertyName ("var2");
				m_jsWriter.Write (testText);
				m_jsWriter.WriteObjectEnd ();
				m_jsWriter.WriteObjectEnd ();

				Debug.Log( m_jsWriter.ToString () );
			}
			catch( Exception e )
			{
				Debug.Log( e.ToString() );
			}
		}

		public string GetWriterString()
		{
			// 현재 Writer string 반환
			return m_strWriter;
		}

		public void SetJSONText ( string packedText )
		{
			// Keeps the text and replaces any previous reader with a new one that starts at the
			// beginning of it.
			m_strReader = packedText;

			// 기존 리더기 정리
			if (m_jsReader != null)
			{
				m_jsReader = null;
			}

			m_jsReader = new LitJson.JsonReader(m_strReader);
		}

		// string 데이터를 Json 형태의 string 으로 변환
		public string MappingToJson( object srcObject )
		{
			// Stored so that GetWriterString returns the most recent serialized text until the
			// next call.
			m_strWriter = LitJson.JsonMapper.ToJson( srcObject );
			return m_strWriter;
		}

		// json string 데이터를 해당 객체 형태로 변환
		public T MappingToObject<T>( string jsonData )
		{
			try
			{
				return LitJson.JsonMapper.ToObject<T>(jsonData);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogWarning("Recv -> Object : " + jsonData);
				UnityEngine.Debug.LogWarning("Exception : " + ex.ToString());
			}

			// For class types this is null, so callers have to check the result.
			return default(T);
		} 

		/// <summary>
		/// Works like MappingToObject but needs no instance, because it uses no fields.
		/// </summary>
		public static T MapToObject<T>( string jsonData )
		{
			try
			{
				return LitJson.JsonMapper.ToObject<T>(jsonData);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogWarning("Recv -> Object : " + jsonData);
				UnityEngine.Debug.LogWarning("Exception : " + ex.ToString());
			}

			return default(T);
		}
	}
}
