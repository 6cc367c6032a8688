/*
 * Base SAX-style handler over SmallXmlParser that tracks which element the parser is inside.
 * OnStartElement pushes the previous current tag and makes the new one current, and OnEndElement
 * pops back to the parent. Subclasses must therefore call the base versions first, and can then
 * switch on m_szReadingTag in OnChars. For <a><b>x</b></a>, x arrives with current tag b and stack
 * [a]; after </b> the current tag is a again.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


namespace Mono.Xml
{
    public class BaseXmlHandler : SmallXmlParser, SmallXmlParser.IContentHandler
    {
        public IBaseXmlLoader m_Owner;    /// Loader

        /// <summary>
        /// Holds the parents of the current tag, innermost on top; it is empty while the current
        /// tag is the root.
        /// </summary>
        protected Stack<string> m_stackReadingTag = new Stack<string>();
        protected string m_szReadingTag = string.Empty;      /// 현재 Reading중인 태그


        public virtual void LoadXml(string xml)
        {
            Parse(new StringReader(xml), this);
        }


        #region IContentHandler members

        public virtual void OnStartParsing(SmallXmlParser parser)
        {
        }

        public virtual void OnEndParsing(SmallXmlParser parser)
        {
        }

        public virtual void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            if (0 < m_szReadingTag.Length)
                m_stackReadingTag.Push(m_szReadingTag);

            m_szReadingTag = name;
        }

        public virtual void OnEndElement(string name)
        {
            if (0 < m_stackReadingTag.Count)
                m_szReadingTag = m_stackReadingTag.Pop();
            else
                m_szReadingTag = string.Empty;
        }

        public virtual void OnChars(string s)
        {
        }

        public virtual void OnIgnorableWhitespace(string s)
        {
        }

        public virtual void OnProcessingInstruction(string name, string text)
        {
        }

        #endregion IContentHandler members


        #region util functions

        /// <summary>
        /// A repeated attribute name keeps its last value.
        /// </summary>
        protected static Dictionary<string, string> GetDictFromAttrs(SmallXmlParser.IAttrList attrs)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string[] nameArr = attrs.Names;
            string[] valueArr = attrs.Values;
            int attrCount = nameArr.Length;
            for (int i = 0; i < attrCount; ++i)
            {
                dict[nameArr[i]] = valueArr[i];
            }
            return dict;
        }


        /// <summary>
        /// A "#" prefix marks a row index into the preloaded text table, e.g. "#12" returns row
        /// 12's text; anything else comes back unchanged with a warning.
        /// </summary>
        protected static string GetStringFromTable(string code)
        {
            bool convertSucceeded = false;
            string result = code;
            if (code[0] == '#')
            {
                string codeStr = code.Substring(1);
                int row = -1;
                int.TryParse(codeStr, out row);

                if (row != -1)
                {
                    XmlTextTbl table = DefaultDBAccessor.Instance.XmlTextTable;
                    result = table.GetPreloadedRow(row).text;
                    convertSucceeded = true;
                }
            }

            if (!convertSucceeded)
            {
                DebugUtil.Warning(string.Format("BaseXmlHandler.GetStringFromTable - cannot convert a string into a string index code : \"{0}\"", code));
            }
            return result;
        }

        /// <summary>
        /// Searches only the enclosing elements on the stack, not the current tag itself.
        /// </summary>
        protected bool ContainTag(string findTag)
        {
            return m_stackReadingTag.Contains(findTag);
        }


        #endregion util functions
    }
}
