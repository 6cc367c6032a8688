/*
 * Each Add method wraps its argument in the matching chunk class and appends it through
 * AddSequenceChunk, so the chunks keep the order in which the methods are called.
 */
using UnityEngine;

public class TutorialSequence : BaseSequence<BaseTutorialSeqChunk>
{
	public TutorialSequence()
	{
	}

	public void AddDialogue(string code)
	{
		AddSequenceChunk(new TutorialDialog(code));
	}

    public void AddLockMenuNpc(MENU_TYPE code)
	{
        AddSequenceChunk(new TutorialNpcMenuLock(code));
	}

    public void AddUnlockMenuNpc()
    {
        AddSequenceChunk(new TutorialUnlockNpcMenu());
    }

    public void AddUnlockUI()
    {
        AddSequenceChunk(new TutorialUnlockUI());
    }

    public void AddUserDefinedChunk(string id)
    {
        AddSequenceChunk(new TutorialUserDefined(id));
    }

    public void AddBubbleText(int set)
    {
        AddSequenceChunk(new TutorialBubbleText(set));
    }
}
