/*
 * Equipment icon list laid out as ten rows in one column. A click opens a dynamic UI for the
 * clicked item unless the inventory controller is locked. Ten handlers forward each icon's click
 * into the shared click path.
 */
using UnityEngine;

public class EquipItemIconmanager : HeroItemIconManager
{
    protected override void Initialize()
    {
        base.Initialize();

        m_rowCount = 10;
        m_colCount = 1;
    }

    protected override void ProcessClick(int oldIndex)
    {
        if (!invenCtrler.Locked)
        {
            DynamicUISystem dynamicUISystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
            // Passes the inventory controller, the clicked icon's item_gu_id and its slot index to
            // the loaded UI. The icon must be an ItemIcon, or the cast throws.
            dynamicUISystem.DoLoadUI(7, invenCtrler, true, (object)((ItemIcon)GetIcon(oldIndex)).item_gu_id, (object)oldIndex);
        }
    }

    public virtual void OnInvenIconClick_1() { OnItemIconClick(1, 1); }
    public virtual void OnInvenIconClick_2() { OnItemIconClick(1, 2); }
    public virtual void OnInvenIconClick_3() { OnItemIconClick(1, 3); }
    public virtual void OnInvenIconClick_4() { OnItemIconClick(1, 4); }
    public virtual void OnInvenIconClick_5() { OnItemIconClick(1, 5); }
    public virtual void OnInvenIconClick_6() { OnItemIconClick(1, 6); }
    public virtual void OnInvenIconClick_7() { OnItemIconClick(1, 7); }
    public virtual void OnInvenIconClick_8() { OnItemIconClick(1, 8); }
    public virtual void OnInvenIconClick_9() { OnItemIconClick(1, 9); }
    public virtual void OnInvenIconClick_10() { OnItemIconClick(1, 10); }
}
