/*
 * Tutorial step chunks: each subclass passes a fixed TutorialSeqChunkType to the protected base
 * constructor, which stores it in the inherited m_type. A reader can then switch on that type and
 * read the single payload the subclass keeps, if it has one.
 */
using UnityEngine;

public class BaseTutorialSeqChunk : BaseSeqChunk<TutorialSeqChunkType>
{
	/// <summary>
	/// Protected, so a chunk can only be created through a subclass that supplies its own type.
	/// </summary>
	protected BaseTutorialSeqChunk(TutorialSeqChunkType type)
	{
		m_type = type;
	}
}

public class TutorialUserDefined : BaseTutorialSeqChunk
{
    /// <summary>
    /// Stored as given, with no check for null or empty.
    /// </summary>
    string m_ID;

    public TutorialUserDefined(string id)
        : base(TutorialSeqChunkType.UserDefined)
    {
        m_ID = id;
    }

    public string ID { get { return m_ID; } }
}

public class TutorialUnlockUI : BaseTutorialSeqChunk
{
    public TutorialUnlockUI()
        : base(TutorialSeqChunkType.UnlockUI)
    {
    }
}

public class TutorialUnlockNpcMenu : BaseTutorialSeqChunk
{
    public TutorialUnlockNpcMenu()
        : base(TutorialSeqChunkType.UnlockNpcMenu)
    {
    }
}

public class TutorialDialog : BaseTutorialSeqChunk
{
	string m_dialogID;

	public TutorialDialog(string dialogID)
        : base(TutorialSeqChunkType.Dialogue)
	{
		m_dialogID = dialogID;
	}

	public string DialogID
	{
		get { return m_dialogID; }
	}
}

public class TutorialNpcMenuLock : BaseTutorialSeqChunk
{
    /// <summary>
    /// Exposed as MenuNotToLock, while the chunk itself is typed NpcMenuLockOthers.
    /// </summary>
    MENU_TYPE m_menu;
    public TutorialNpcMenuLock(MENU_TYPE menu)
        : base(TutorialSeqChunkType.NpcMenuLockOthers)
	{
        m_menu = menu;
	}

    public MENU_TYPE MenuNotToLock
	{
        get { return m_menu; }
	}
}

public class TutorialBubbleText : BaseTutorialSeqChunk
{
    /// <summary>
    /// Passed through unchanged, with no range check made here.
    /// </summary>
    int m_set;
    public TutorialBubbleText(int set)
        : base(TutorialSeqChunkType.BubbleText)
    {
        m_set = set;
    }

    public int TextSet
    {
        get { return m_set; }
    }
}
