/// <summary>
/// Builds a dialogue script by appending typed chunks in call order, and the story panel reads them
/// back in that same order.
/// </summary>
public class DialogueSequence : BaseSequence<BaseDialogueSeqChunk>
{
    /* Constructor */
    public DialogueSequence()
    {}

    public void AddText(string text)
    {
        AddSequenceChunk(new DialogueText(text));
    }

    public void AddPortrait(string pId)
    {
        AddSequenceChunk(new DialoguePortrait(pId));
    }

    public void AddCharName(string charname)
    {
        AddSequenceChunk(new DialogueCharName(charname));
    }

    public void AddNullPortrait()
    {
        AddSequenceChunk(new DialoguePortrait());
    }
}
