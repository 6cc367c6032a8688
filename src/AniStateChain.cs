// A sequence of animation states played one after another; wraps to the first after the last.
public class AniStateChain
{
	CHAR_ANI_INDEX[] m_chain = new CHAR_ANI_INDEX[0];
	int m_nextIndex = 0;
	int m_lastIndex = -1;

	public void SetChainData(CHAR_ANI_INDEX[] aniChain)
	{
		m_chain = aniChain;
		ResetState();
	}

	public void ResetState()
	{
		m_nextIndex = 0;
		m_lastIndex = -1;
	}

	public CHAR_ANI_INDEX GoNextState()
	{
		m_lastIndex = m_nextIndex;
		CHAR_ANI_INDEX state = m_chain[m_nextIndex];
		m_nextIndex = (m_nextIndex + 1) % m_chain.Length;
		return state;
	}

	// true once the chain's last state has been handed out
	public bool isLastIndex()
	{
		return m_lastIndex == m_chain.Length - 1;
	}
}
