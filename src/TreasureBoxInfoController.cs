/*
 * Shows a treasure box info panel. Popup activates it, loads the box image, asks ItemTextBaker for
 * the text by box code, and brings the panel in. The baker's callback later fills in the name, its
 * colour, the title and the body. m_textBaker is created in OnInitPanelCtrl, so that must run
 * before Popup.
 */
using UnityEngine;

public class TreasureBoxInfoController : BasePanelController
{
    [SerializeField] private PortraitLoader m_boxImage;
    [SerializeField] private UIStateToggleBtn m_itemName;
    [SerializeField] private SpriteText m_descTitle;
    [SerializeField] private SpriteText m_description;

    ItemTextBaker m_textBaker;

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();

        m_textBaker = new ItemTextBaker();
    }

    public void Popup(int boxCode, string boxImgPath)
    {
        Activate();

        m_boxImage.LoadFromResources(boxImgPath);

        // The text arrives through OnTextBakeComplete, so the panel can be visible before the
        // labels are filled.
        m_textBaker.RequestText_Code(boxCode, OnTextBakeComplete);

        UIPanelManager.instance.BringIn(m_mainPanel);
    }

    void OnTextBakeComplete(ItemTextBaker.Result result)
    {
        string desc = result.desc;
        // The first line of the description becomes the title and the rest the body. With no
        // newline, the body is left empty.
        string[] descArray = desc.Split(new char[] { '\n' }, 2);
        
        m_itemName.Text = result.name;
        m_itemName.spriteText.Color = result.nameColor;
        m_descTitle.Text = descArray[0];
        if (descArray.Length >= 2)
        {
            m_description.Text = descArray[1];
        }
        else
        {
            m_description.Text = "";
        }
    }

    /// <summary>
    /// Deactivates once the transition ends and steps the panel manager back to the previous panel.
    /// </summary>
    private void OnCloseBtn()
    {
        DeactivateAfterTransition();
        UIPanelManager.instance.MoveBack();
    }
}
