/// <summary>
/// Defines the chunks a dialogue sequence is built from. Each subclass passes its
/// DialogueSeqChunkType to the base constructor, which stores it in m_type, and carries one value:
/// a line of text, a portrait ID or a character name.
/// </summary>
public abstract class BaseDialogueSeqChunk : BaseSeqChunk<DialogueSeqChunkType>
{
    protected BaseDialogueSeqChunk(DialogueSeqChunkType type)
    {
        m_type = type;
    }
}

public class DialogueText : BaseDialogueSeqChunk
{
    protected string m_text;
    public string Text
    {
        get { return m_text; }
    }
    
    public DialogueText(string text)
        : base(DialogueSeqChunkType.Text)
    {
        m_text = text;
    }
}

public class DialoguePortrait : BaseDialogueSeqChunk
{
    protected string m_portraitID;
    /// <summary>
    /// True for a null or empty ID, which the parameterless constructor leaves in place; the story
    /// panel then clears the portrait instead of loading one.
    /// </summary>
    public bool isNullPortrait
    {
        get { return string.IsNullOrEmpty(m_portraitID); }
    }
    public string ID
    {
        get { return m_portraitID; }
    }
    
    public DialoguePortrait()
        : base(DialogueSeqChunkType.Portrait)
    {
    }

    public DialoguePortrait(string pid)
        : this()
    {
        m_portraitID = pid;
    }
}

public class DialogueCharName : BaseDialogueSeqChunk
{
    protected string m_name;
    public string Name
    {
        get { return m_name; }
    }
    
    public DialogueCharName(string charname)
        : base(DialogueSeqChunkType.CharName)
    {
        m_name = charname;
    }
}
