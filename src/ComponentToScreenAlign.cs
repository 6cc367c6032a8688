/*
 * Positions or sizes this object once at Start through the current scene's
 * ScreenComponentAutoAlign. Depending on m_alignType, the transform is pinned to the left or right
 * screen edge, or stretched horizontally.
 */
using UnityEngine;

public class ComponentToScreenAlign : MonoBehaviour
{
    public enum Type : int
    {
        ScreenLeft = 0,
        ScreenRight,
        XResize
    }

    [SerializeField]
    Type m_alignType;

	// Use this for initialization
	void Start ()
    {
        GameUIManager gameUI = SystemManager.Instance.sceneMain.GameUIMgr;
        ScreenComponentAutoAlign align = gameUI.screenAlign;

        switch (m_alignType)
        {
            case Type.ScreenLeft:
                align.AlignToScreenLeft(transform);
                break;

            case Type.ScreenRight:
                align.AlignToScreenRight(transform);
                break;

            // XResize prefers a UIScrollList on this object. When there is none, the SpriteRoot on
            // the same object is resized instead.
            case Type.XResize:
                UIScrollList scrollList = GetComponent<UIScrollList>();
                
                if (scrollList != null)
                {
                    align.ResizeScrollList(scrollList);
                }
                else
                {
                    align.ResizeSprite(GetComponent<SpriteRoot>());
                }

                break;

            default:
                break;
        }
	}
}
