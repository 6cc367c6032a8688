/*
 * Box3D stores an axis-aligned box by its minimum (inf) and maximum (sup) corners, and derives its
 * size, its center, its eight corners by index and a strict-interior point test from them.
 * DebugUtil wraps Unity's Debug log and break calls so they do nothing outside development builds
 * unless forceRelease is passed. It draws wireframe boxes with Debug.DrawLine, using the same
 * corner numbering as the Box3D indexer. ProcAlert draws a centered IMGUI message box with an OK
 * button, which clears the caller's string when pressed, so it must be called from OnGUI each
 * frame.
 */
using UnityEngine;

[System.Serializable]
public class Box3D
{
	/// <summary>
	/// The defaults describe a unit cube from the origin; the constructor does not check that inf
	/// is below sup, and a swapped axis gives a negative size on that axis.
	/// </summary>
	protected Vector3 m_inf = Vector3.zero;
	protected Vector3 m_sup = Vector3.one;
	
	public Box3D(Vector3 inf, Vector3 sup)
	{
		m_inf = inf;
		m_sup = sup;
	}
	
	public Vector3 inf
	{
		get { return m_inf; }
	}
	public Vector3 sup
	{
		get { return m_sup; }
	}

	public Vector3 size
	{
		get
		{
			// Example: inf (1,2,3) and sup (4,6,3) give size (3,4,0).
			return new Vector3(m_sup.x - m_inf.x, m_sup.y - m_inf.y, m_sup.z - m_inf.z);
		}
	}
	public Vector3 center
	{
		get
		{
			// With the same box, inf plus half the size is (2.5,4,3).
			return this.inf + this.size / 2;
		}
	}
	
	/// <summary>
	/// Corners 0 to 3 lie on the top face (sup.y) and 4 to 7 on the bottom face; within each face
	/// an odd index takes sup.x and indexes 0,1,4,5 take sup.z.
	/// </summary>
	public Vector3 this[int key] 
	{
		get
		{
			// An index outside 0 to 7 yields the origin rather than throwing, so a bad index draws
			// or returns a point at zero.
			if (key < 0 || key > 7)
			{
				return Vector3.zero;
			}
			
			switch (key)
			{
				case 0: return new Vector3(m_inf.x, m_sup.y, m_sup.z);
				case 1: return new Vector3(m_sup.x, m_sup.y, m_sup.z);
				case 2: return new Vector3(m_inf.x, m_sup.y, m_inf.z);
				case 3: return new Vector3(m_sup.x, m_sup.y, m_inf.z);
				case 4: return new Vector3(m_inf.x, m_inf.y, m_sup.z);
				case 5: return new Vector3(m_sup.x, m_inf.y, m_sup.z);
				case 6: return new Vector3(m_inf.x, m_inf.y, m_inf.z);
				case 7: return new Vector3(m_sup.x, m_inf.y, m_inf.z);
				default: return Vector3.zero;
			}
		}
	}
	
	public bool intersect(Vector3 point)
	{
		// The comparisons are strict, so a point lying on a face counts as outside, and a box flat
		// on any axis contains no point.
		if (m_inf.x < point.x && point.x < m_sup.x
			&& m_inf.y < point.y && point.y < m_sup.y
			&& m_inf.z < point.z && point.z < m_sup.z)
		{
			return true;
		}
		
		return false;
	}
}

public class DebugUtil  
{
    private const bool c_forceDebugLog = false;
        
    public static void Log(object szLog, bool forceRelease = false)
    {
        // In a release build this returns early unless forceRelease is true; development builds
        // always log.
        if (!Debug.isDebugBuild && !forceRelease)
            return;
        
        Debug.Log(szLog);
    }

    public static void Error(object szLog, bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        Debug.LogError(szLog);
    }

    public static void Warning(object szLog, bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        Debug.LogWarning(szLog);
    }

    public static void DebugBreak(bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        // Debug.DebugBreak signals an attached native debugger, while Break below pauses the
        // Editor's play mode.
        Debug.DebugBreak();
    }

    public static void Break(bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        Debug.Break();
    }

    public static void LogDebugBreak(object szLog, bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        // Log is called without forceRelease, so in a release build with forceRelease set only the
        // break runs and the message is not logged.
        Log(szLog);
        Debug.DebugBreak();
    }

    public static void LogBreak(object szLog, bool forceRelease = false)
    {
        if (!Debug.isDebugBuild && !forceRelease)
            return;

        Log(szLog);
        Debug.Break();
    }


    public static void DrawBox(Vector3 center, Vector3 size, Color color)
    {
        Vector3[] point = new Vector3[8];

		// Each corner is the center offset by half the size on every axis, numbered the same way
		// as the Box3D indexer.
		point[0].x = center.x - size.x / 2.0f;
		point[0].y = center.y + size.y / 2.0f;
		point[0].z = center.z + size.z / 2.0f;

		point[1].x = center.x + size.x / 2.0f;
		point[1].y = center.y + size.y / 2.0f;
		point[1].z = center.z + size.z / 2.0f;

		point[2].x = center.x - size.x / 2.0f;
		point[2].y = center.y + size.y / 2.0f;
		point[2].z = center.z - size.z / 2.0f;

		point[3].x = center.x + size.x / 2.0f;
		point[3].y = center.y + size.y / 2.0f;
		point[3].z = center.z - size.z / 2.0f;

		point[4].x = center.x - size.x / 2.0f;
		point[4].y = center.y - size.y / 2.0f;
		point[4].z = center.z + size.z / 2.0f;

		point[5].x = center.x + size.x / 2.0f;
		point[5].y = center.y - size.y / 2.0f;
		point[5].z = center.z + size.z / 2.0f;

		point[6].x = center.x - size.x / 2.0f;
		point[6].y = center.y - size.y / 2.0f;
		point[6].z = center.z - size.z / 2.0f;

		point[7].x = center.x + size.x / 2.0f;
		point[7].y = center.y - size.y / 2.0f;
		point[7].z = center.z - size.z / 2.0f;

		// The twelve edges are drawn as the top face loop, then the four verticals, then the
		// bottom face loop.
		Debug.DrawLine(point[0], point[1], color);
		Debug.DrawLine(point[1], point[3], color);
		Debug.DrawLine(point[3], point[2], color);
		Debug.DrawLine(point[2], point[0], color);
		
		Debug.DrawLine(point[0], point[4], color);
		Debug.DrawLine(point[1], point[5], color);
		Debug.DrawLine(point[3], point[7], color);
		Debug.DrawLine(point[2], point[6], color);
		
		Debug.DrawLine(point[4], point[5], color);
		Debug.DrawLine(point[5], point[7], color);
		Debug.DrawLine(point[7], point[6], color);
		Debug.DrawLine(point[6], point[4], color);
    }

	public static void DrawBox(Box3D box, Color color)
	{
		// Each edge reads its corners through the Box3D indexer, so the box's inf and sup must
		// already be in world space.
		Debug.DrawLine(box[0], box[1], color);
		Debug.DrawLine(box[1], box[3], color);
		Debug.DrawLine(box[3], box[2], color);
		Debug.DrawLine(box[2], box[0], color);

		Debug.DrawLine(box[0], box[4], color);
		Debug.DrawLine(box[1], box[5], color);
		Debug.DrawLine(box[3], box[7], color);
		Debug.DrawLine(box[2], box[6], color);
		
		Debug.DrawLine(box[4], box[5], color);
		Debug.DrawLine(box[5], box[7], color);
		Debug.DrawLine(box[7], box[6], color);
		Debug.DrawLine(box[6], box[4], color);
	}

    public static bool testCollide(Vector3 inf, Vector3 sup, int layerMask)
    {
        Vector3[] top = new Vector3[4];
        Vector3[] bottom = new Vector3[4];

        top[0] = new Vector3(inf.x, sup.y, sup.z);
        top[1] = new Vector3(sup.x, sup.y, sup.z);
        top[2] = new Vector3(inf.x, sup.y, inf.z);
        top[3] = new Vector3(sup.x, sup.y, inf.z);

        bottom[0] = new Vector3(inf.x, inf.y, sup.z);
        bottom[1] = new Vector3(sup.x, inf.y, sup.z);
        bottom[2] = new Vector3(inf.x, inf.y, inf.z);
        bottom[3] = new Vector3(sup.x, inf.y, inf.z);

        return true;
    }


    public static void ProcAlert(ref string strAlertMsg)
    {
        if (string.IsNullOrEmpty(strAlertMsg))
            return;

        int iWidth = 300;                                   // 텍스트 사이즈
        int iHeight = 150;

        // Example: on an 800 by 600 screen the box sits at (250,225).
        int iAlertMsgX = (Screen.width - iWidth) / 2;       // 텍스트 위치
        int iAlertMsgY = (Screen.height - iHeight) / 2;

        //========================//

        int iBtnWidth = 80;                     
        int iBtnHeight = 20;

        int iBtnX = (Screen.width - iBtnWidth) / 2;         // 버튼 위치
        // The button's bottom edge sits 10 pixels above the box's bottom: 225 + 150 - 20 - 10
        // gives 345.
        int iBtnY = iAlertMsgY + iHeight - iBtnHeight - 10;

        //========================//

        // 다이얼로그 메세지.	
        GUIStyle clsAlertStyle = new GUIStyle();
        clsAlertStyle.alignment = TextAnchor.MiddleCenter;
        clsAlertStyle.normal.textColor = Color.white;

        // The label area is 20 pixels narrower and 40 shorter than the box and shares its top-left
        // corner, so the centered text stays above the button.
        GUI.Label(new Rect(iAlertMsgX, iAlertMsgY, iWidth - 20, iHeight - 40), strAlertMsg, clsAlertStyle);
        GUI.Box(new Rect(iAlertMsgX, iAlertMsgY, iWidth, iHeight), string.Empty);

        if (GUI.Button(new Rect(iBtnX, iBtnY, iBtnWidth, iBtnHeight), "OK"))
        {
            // Clearing the string through the ref makes the next call return at the empty check,
            // which hides the dialog.
            strAlertMsg = string.Empty;
        }
    }
}
