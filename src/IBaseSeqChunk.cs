/// <summary>
/// One step of a BaseSequence (dialogue or tutorial chunk).
/// </summary>
public interface IBaseSeqChunk
{
}
