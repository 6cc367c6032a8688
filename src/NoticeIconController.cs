/*
 * Shows a chosen subset of a fixed array of notice icons, laid out in a row or a column. AddIcon
 * and DeleteIcon change a set of TownNoticeIcon values and re-run the layout only when the set
 * actually changes. Entry i of m_icons stands for enum value i. Shown icons move to the UI layer
 * and are placed one after another, while hidden ones move to the Invisible layer. The set is
 * created in Awake, so no icon can be added before Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoticeIconController : MonoBehaviour
{
    [SerializeField]
    private UIStateToggleBtn[] m_icons;
    [SerializeField]
    private float m_iconOffset;
    [SerializeField]
    private bool m_vertical;
    [SerializeField]
    private bool m_centerAlign = true;

    private HashSet<TownNoticeIcon> m_showingIcons;

    private void Awake()
    {
        this.m_showingIcons = new HashSet<TownNoticeIcon>();
    }

    public void AddIcon( TownNoticeIcon icon )
    {
        if (!this.m_showingIcons.Contains(icon))
        {
            this.m_showingIcons.Add(icon);
            this.UpdateIcon();
        }
    }

    public void DeleteIcon( TownNoticeIcon icon )
    {
        if (this.m_showingIcons.Contains(icon))
        {
            this.m_showingIcons.Remove(icon);
            this.UpdateIcon();
        }
    }

    private void UpdateIcon()
    {
        int numIconShow = this.m_showingIcons.Count;
        int numOfIcons = this.m_icons.Length;
        // Span from the first to the last shown icon. With 3 icons shown and an offset of 40, it
        // is 80.
        float totalLength = this.m_iconOffset * (numIconShow - 1);

        // Centering starts at minus half the span, so the 3 icons above sit at -40, 0 and 40.
        // Without centering they sit at 0, 40 and 80.
        float pivotAlignOffset = this.m_centerAlign ? - totalLength * 0.5f : 0f;
        float startX, startY;
        float offsetX, offsetY;
        if (this.m_vertical)
        {
            startX = 0;
            startY = pivotAlignOffset;
            offsetX = 0;
            offsetY = this.m_iconOffset;
        }
        else
        {
            startX = pivotAlignOffset;
            startY = 0;
            offsetX = this.m_iconOffset;
            offsetY = 0;
        }

        UIStateToggleBtn icon;
        for (int loop = 0; loop < numOfIcons; ++loop)
        {
            icon = this.m_icons[loop];

            // The loop index is cast to the enum, so the order of m_icons must match the
            // TownNoticeIcon values.
            if (this.m_showingIcons.Contains((TownNoticeIcon)loop))
            {
                icon.gameObject.layer = (int)TagLayerID.UI;
                icon.transform.localPosition = new Vector3(startX, startY);

                startX += offsetX;
                startY += offsetY;
            }
            else
            {
                icon.gameObject.layer = (int)TagLayerID.Invisible;
            }
        }
    }
}
