using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Swaps the quarter view for a pivoted temporary view, optionally with a different viewport.
/// </summary>
public class TempViewCamCtrler : MonoBehaviour
{
// member
	[SerializeField] QuarterViewCamCtrler	m_quaterViewCtrler = null;	// 시작할 때 null 상태
	[SerializeField] GameObject[]			m_tempDeactives = null;

	private Stack<Rect>						m_pixelRectStack = new Stack<Rect>();
	

public	void			SetPixelRect(Rect rt)
{
	m_quaterViewCtrler.enabled = false;
	camera.pixelRect = rt;
}
	
public	void			SetTempView( Vector3 screenTranslate, Vector3 pivotPoint, float pitch, float yaw, float distance, bool useNewView = false, Rect newView = new Rect() )
{
	SystemUtil.PivotRotate( transform, pivotPoint, pitch, yaw, distance);

	m_quaterViewCtrler.enabled = false;

	if( useNewView)
	{
		// The previous viewport is stacked so ReleaseTempView can restore it; the UI panel is
		// hidden and restored only with a viewport change.
		m_pixelRectStack.Push(camera.pixelRect);
		SetPixelRect( newView );
		SystemManager.Instance.sceneMain.GameUIMgr.SetInvisiblePanelForMenu(false, this);
	}
	
	// Prepends a screen-space translation to the projection; ReleaseTempView resets the projection
	// to undo it.
	camera.projectionMatrix = Matrix4x4.TRS( screenTranslate, Quaternion.identity, Vector3.one ) * camera.projectionMatrix;
}

public	void			ReleaseTempView()
{
	if( m_pixelRectStack.Count > 0 )
	{
		Rect oldPixelRect = m_pixelRectStack.Pop();
		SetPixelRect(oldPixelRect);
		SystemManager.Instance.sceneMain.GameUIMgr.SetInvisiblePanelForMenu(true, this);
	}	

	m_quaterViewCtrler.enabled = true;

	camera.ResetProjectionMatrix();
}
}
