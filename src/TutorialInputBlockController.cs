/*
 * Highlights one target during a tutorial with four blockers placed on the edges of its bounds and
 * an arrow pointing at it. The control and GameObject overloads reduce to world-space Bounds taken
 * from the collider or the renderer. Blocker colliders are switched at the end of the frame, and
 * the arrow is offset inside the bounds, rotated by direction and bounces until UnBlock dismisses
 * the panel.
 */
using UnityEngine;
using System.Collections;

public class TutorialInputBlockController : MonoBehaviour {

    /// <summary>
    /// Fraction of the half-extent by which the arrow is shifted from the centre.
    /// </summary>
    private const float c_arrowPositionFactor = 0.8f;

    [SerializeField]
    private UIPanel m_mainPanel;
    [SerializeField]
    private UIStateToggleBtn m_blockerTop;
    [SerializeField]
    private UIStateToggleBtn m_blockerLeft;
    [SerializeField]
    private UIStateToggleBtn m_blockerRight;
    [SerializeField]
    private UIStateToggleBtn m_blockerBottom;
    [SerializeField]
    private UIStateToggleBtn m_arrow;

    [SerializeField]
    private XYScaleBouncing m_arrowBouncing;

    void Start()
    {
        // Starts hidden; only BlockAllOtherArea brings the panel in.
        m_mainPanel.Dismiss();
    }

    // Block all collider except for one
    public void BlockAllOtherArea(AutoSpriteControlBase control , InputBlockerArrowDirection arrowDir = InputBlockerArrowDirection.UpLeft, bool block = true)
    {
        BlockAllOtherArea(control.collider.bounds, arrowDir, block);
	}

    public void BlockAllOtherArea(GameObject obj, InputBlockerArrowDirection arrowDir = InputBlockerArrowDirection.UpLeft, bool block = true)
    {
        BlockAllOtherArea(obj.renderer.bounds, arrowDir, block);
    }

	public void BlockAllOtherArea(Bounds bounds , InputBlockerArrowDirection arrowDir = InputBlockerArrowDirection.UpLeft, bool block = true)
	{
        m_mainPanel.BringIn();

		Vector3 center = bounds.center;

		float xExtent = bounds.extents.x;
		float yExtent = bounds.extents.y;

        // disable temporarily to stop the event
        StartCoroutine(SetBlockerEnabled(block));

		// Each blocker gets the midpoint of one edge of the bounds in x and y, and its z is kept.
		SetXYPos(m_blockerTop		, center.x			, center.y + yExtent);
		SetXYPos(m_blockerBottom	, center.x			, center.y - yExtent);
		SetXYPos(m_blockerLeft		, center.x - xExtent, center.y);
		SetXYPos(m_blockerRight		, center.x + xExtent, center.y);
		
        SetArrow(center.x, center.y, xExtent, yExtent, arrowDir);
	}

    private IEnumerator SetBlockerEnabled(bool block)
    {
        // Waiting for the end of the frame keeps the collider change from affecting input already
        // being handled in this frame.
        yield return new WaitForEndOfFrame();
        m_blockerTop.collider.enabled = block;
        m_blockerBottom.collider.enabled = block;
        m_blockerLeft.collider.enabled = block;
        m_blockerRight.collider.enabled = block;
    }

	private static void SetXYPos(UIStateToggleBtn obj , float x , float y)
	{
        Vector3 top = obj.transform.position;
		top.x = x;
		top.y = y;
		obj.transform.position = top;
	}

    private void SetArrow(float x, float y, float xExtent, float yExtent, InputBlockerArrowDirection arrowDir)
    {
        float xOffset = x;
        float yOffset = y;

        // Up arrows move down from the centre and left arrows move right, so the arrow sits
        // opposite to where it points; centre (0, 0), extents (10, 5) and UpLeft give (8, -4).
        switch (arrowDir)
        {
            case InputBlockerArrowDirection.Up:
            case InputBlockerArrowDirection.UpLeft:
            case InputBlockerArrowDirection.UpRight:
                yOffset -= yExtent * c_arrowPositionFactor;
                break;
            case InputBlockerArrowDirection.DownLeft:
            case InputBlockerArrowDirection.Down:
            case InputBlockerArrowDirection.DownRight:
                yOffset += yExtent * c_arrowPositionFactor;
                break;
        }

        switch (arrowDir)
        {
            case InputBlockerArrowDirection.UpLeft:
            case InputBlockerArrowDirection.Left:
            case InputBlockerArrowDirection.DownLeft:
                xOffset += xExtent * c_arrowPositionFactor;
                break;
            case InputBlockerArrowDirection.DownRight:
            case InputBlockerArrowDirection.Right:
            case InputBlockerArrowDirection.UpRight:
                xOffset -= xExtent * c_arrowPositionFactor;
                break;
        }

		// Turns 45 degrees per enum step about the z axis, so the rotation follows the enum's
		// declared order; a value of 2 gives 90 degrees.
		float angle	= 45f * (int)arrowDir;
		
		Transform tr = m_arrow.transform;

		Vector3 pos = tr.position;
		pos.x	= xOffset;
		pos.y	= yOffset;
		tr.position = pos;
		
		tr.localRotation	= Quaternion.AngleAxis(angle, Vector3.forward);

		m_arrowBouncing.Running = true;
    }

    public void UnBlock()
    {
        m_mainPanel.Dismiss();
        // Stops the bounce, while the blocker colliders keep their last state.
        m_arrowBouncing.Running = false;
    }
}
