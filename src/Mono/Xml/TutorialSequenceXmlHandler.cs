/*
 * Turns each Sequence element into a TutorialSequence whose steps follow its child tags in
 * document order. Dialogue, IndicateMenuNpc, BubbleText and UserDefined add steps that carry an
 * attribute value, and the two Hide tags add steps without one. When Sequence closes, the sequence
 * is stored in the owning TutorialSequenceXmlLoader under its code. Step tags outside a Sequence
 * hit a null m_parsedData.
 */
using System;
using System.Collections.Generic;
	
namespace Mono.Xml
{	
	public class TutorialSequenceXmlHandler : BaseXmlHandler
	{
		//parsing end up with this
		private TutorialSequence m_parsedData;
		private int m_key;

		public TutorialSequenceXmlHandler() : base()
		{
		}

		public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
		{
			base.OnStartElement(name, attrs);
			
			// Every element's attributes are gathered first, including those of elements that have
			// none.
			Dictionary<string, string> attrdict = GetDictFromAttrs(attrs);
			
			switch(name)
			{
			case "Sequence":
				m_parsedData = new TutorialSequence();
				// Logging does not stop the lookup below, so a missing attribute still ends in
				// KeyNotFoundException. The same holds for the other attribute checks.
				if(!attrdict.ContainsKey("code")) 
				{
					DebugUtil.Error("TutorialSequenceXmlHandler : Sequence tag with no code attribute");
				}
				m_key = int.Parse(attrdict["code"]);
				break;
			case "Dialogue":
				if(!attrdict.ContainsKey("code")) 
				{
					DebugUtil.Error("TutorialSequenceXmlHandler : Dialogue tag with no code attribute");
				}
				m_parsedData.AddDialogue(attrdict["code"]);
				break;
			case "IndicateMenuNpc":
				if(!attrdict.ContainsKey("code")) 
				{
					DebugUtil.Error("TutorialSequenceXmlHandler : IndicateMenuNpc tag with no code attribute");
				}
				// Here code is a MENU_TYPE member name, not a number.
				MENU_TYPE menutype = (MENU_TYPE)Enum.Parse(typeof(MENU_TYPE), attrdict["code"]);
				m_parsedData.AddLockMenuNpc(menutype);
				break;
			case "HideMenuNpcIndicator":
				m_parsedData.AddUnlockMenuNpc();
				break;
			case "HideUiIndicator":
				m_parsedData.AddUnlockUI();
				break;
			case "BubbleText":
				if(!attrdict.ContainsKey("set")) 
				{
					DebugUtil.Error("TutorialSequenceXmlHandler : BubbleText tag with no set attribute");
				}
				// The set attribute must be an integer, or int.Parse throws FormatException.
				int bubbletextset = int.Parse(attrdict["set"]);
				m_parsedData.AddBubbleText(bubbletextset);
				break;
			case "UserDefined":
				if(!attrdict.ContainsKey("id")) 
				{
					DebugUtil.Error("TutorialSequenceXmlHandler : UserDefined tag with no id attribute");
				}
				m_parsedData.AddUserDefinedChunk(attrdict["id"]);
				break;
			case "tutorial":
				break;
			default:
				DebugUtil.Error("Unknown tag found : " + name);
				break;
			}
		}
		public override void OnEndElement(string name)
		{
			base.OnEndElement(name);

			TutorialSequenceXmlLoader owner = m_Owner as TutorialSequenceXmlLoader;
			switch (name)
			{
			case "Sequence":
				// A duplicate code is rejected by the owner, which logs the error and keeps the
				// first sequence.
				owner.AddTutorialSequence(m_key, m_parsedData);
				m_key = 0;
				m_parsedData = null;
				break;
			}
		}
	}
}
