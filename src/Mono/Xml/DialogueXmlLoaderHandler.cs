/*
 * Builds one DialogueSequence for each Dialogue element. The start tag creates the sequence and
 * reads its code. Portrait and NPC tags add entries in document order, and Text content arrives
 * through OnChars. The end tag gives the finished sequence to the owning DialogueXmlLoader under
 * that code and resets the state. Portrait, NPC and Text must sit inside a Dialogue, because they
 * write to m_parsedData, which is null between dialogues.
 */
using System;
using System.Collections.Generic;
using Mono.Xml;
using UnityEngine;

namespace Mono.Xml {
    public class DialogueXmlLoaderHandler : BaseXmlHandler {
        /// <summary>
        /// This is the sequence being built. It is null outside a Dialogue element.
        /// </summary>
        private DialogueSequence m_parsedData;
        private string m_key;

        public DialogueXmlLoaderHandler()
        {
        }

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);
            switch (name)
            {
                case "Dialogue":
                    {
                        m_parsedData = new DialogueSequence();
                        Dictionary<string, string> parseDict = GetDictFromAttrs(attrs);
                        // Without a code attribute, m_key keeps its previous value, which is null
                        // once any earlier Dialogue has closed.
                        if (parseDict.ContainsKey("code"))
                        {
                            m_key = parseDict["code"];
                        }
                        else
                        {
                            DebugUtil.Error ("DialogueXmlLoaderHanlder : No 'code' attr with Dialogue tag");
                        }
                    }
                    break;

                case "Portrait":
                    {
                        Dictionary<string, string> parseDict = GetDictFromAttrs(attrs);
                        bool nullPortrait;
                        string id = null;
                        if (parseDict.ContainsKey("id"))
                        {
                            id = parseDict["id"];
                            // A missing, empty or "null" id in any letter case, such as "NULL",
                            // adds a null portrait instead of a named one.
                            nullPortrait = string.IsNullOrEmpty (id) || (id.ToLower () == "null");
                        }
                        else
                            nullPortrait = true;

                        if (nullPortrait)
                        {
                            m_parsedData.AddNullPortrait ();
                        }
                        else
                        {
                            m_parsedData.AddPortrait (id);
                        }
                    }
                    break;

                case "NPC":
                    {
                        Dictionary<string, string> parseDict = GetDictFromAttrs(attrs);
                        string cha_name=null;
                        if (parseDict.ContainsKey("name"))
                        {
                            // The attribute value is not stored as written; it goes through
                            // GetStringFromTable first.
                            cha_name = GetStringFromTable(parseDict["name"]);
                        }
                        else
                        {
                            DebugUtil.Error ("DialogueXmlLoaderHanlder : No 'name' attr with NPC tag");
                        }
                        // AddCharName is still called, with null, when the name attribute is
                        // missing.
                        m_parsedData.AddCharName(cha_name);
                    }
                    break;

                // These tags need no work on their start tag: Text content is handled in OnChars,
                // and tutorial is accepted silently. Every other unlisted tag is logged as
                // unknown.
                case "Text":
                case "tutorial":
                    break;

                default:
                    DebugUtil.Error ("Unknown tag found : " + name);
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);
            // The cast requires the owner to be a DialogueXmlLoader; any other owner throws
            // InvalidCastException.
            DialogueXmlLoader owner = (DialogueXmlLoader)m_Owner;
            switch (name)
            {
                case "Dialogue": 
			        owner.AddDialogueSequence(m_key, m_parsedData);
                    m_key = null;
                    m_parsedData = null;
                    break;
            }
        }

        public override void OnChars(string s)
        {
            // Empty text is only logged and still goes on to the switch below.
            if (s.Length == 0)
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);

            switch (m_szReadingTag)
            {
                case "Text":
                    {
                        // After the table lookup, each literal backslash-n pair becomes a real
                        // newline, so "Hi\nThere" written in the data shows as two lines.
                        m_parsedData.AddText(GetStringFromTable(s).Replace("\\n", "\n"));
                    }
                    break;
            }
        }
    }
}
