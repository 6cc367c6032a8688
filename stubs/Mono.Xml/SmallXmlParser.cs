// Stand-in for Mono.Xml.SmallXmlParser (Mono's SAX-style parser): drives an IContentHandler from System.Xml.XmlReader.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Mono.Xml
{
	public class SmallXmlParser
	{
		public interface IContentHandler
		{
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string text);
			void OnIgnorableWhitespace(string text);
		}

		public interface IAttrList
		{
			int Length { get; }
			string GetName(int i);
			string GetValue(int i);
			string GetValue(string name);
			string[] Names { get; }
			string[] Values { get; }
		}

		public class AttrListImpl : IAttrList
		{
			List<string> m_names = new List<string>();
			List<string> m_values = new List<string>();

			public int Length { get { return m_names.Count; } }
			public string GetName(int i) { return m_names[i]; }
			public string GetValue(int i) { return m_values[i]; }
			public string GetValue(string name)
			{
				int i = m_names.IndexOf(name);
				return i < 0 ? null : m_values[i];
			}
			public string[] Names { get { return m_names.ToArray(); } }
			public string[] Values { get { return m_values.ToArray(); } }

			internal void Add(string name, string value)
			{
				m_names.Add(name);
				m_values.Add(value);
			}
		}

		public void Parse(TextReader input, IContentHandler handler)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = false;
			settings.CheckCharacters = false;
			if (input.Peek() == 0xFEFF)
				input.Read();
			handler.OnStartParsing(this);
			using (XmlReader reader = XmlReader.Create(input, settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						{
							string name = reader.Name;
							bool empty = reader.IsEmptyElement;
							AttrListImpl attrs = new AttrListImpl();
							if (reader.MoveToFirstAttribute())
							{
								do { attrs.Add(reader.Name, reader.Value); } while (reader.MoveToNextAttribute());
								reader.MoveToElement();
							}
							handler.OnStartElement(name, attrs);
							if (empty)
								handler.OnEndElement(name);
						}
						break;
					case XmlNodeType.EndElement:
						handler.OnEndElement(reader.Name);
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						handler.OnChars(reader.Value);
						break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						handler.OnIgnorableWhitespace(reader.Value);
						break;
					case XmlNodeType.XmlDeclaration:
					case XmlNodeType.ProcessingInstruction:
						handler.OnProcessingInstruction(reader.Name, reader.Value);
						break;
					}
				}
			}
			handler.OnEndParsing(this);
		}
	}
}
