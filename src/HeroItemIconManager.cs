/*
 * Base icon manager for hero items. It exposes a serialized inventory controller and a shared
 * routine that turns an equip result code into a message box popup.
 */
using UnityEngine;

public class HeroItemIconManager : TownItemIconManager
{
    // 장비 교체 관련 에러 메세지
    public static void DisplayEquipErrorMessage(EquipResultCode errorCode)
    {
        // Stays 0 for any code not listed, so the popup is still shown with key 0.
        int msgKey = 0;

        switch (errorCode)
        {
            case EquipResultCode.job_limit:
                msgKey = 1003;
                break;
            case EquipResultCode.lv_limit:
                msgKey = 1002;
                break;
            case EquipResultCode.full:
                msgKey = 1004;
                break;
            case EquipResultCode.slot_full:
                msgKey = 1102;
                break;

            case EquipResultCode.overlaped_inven_Key:
                msgKey = 90001; // 내부 에러
                break;

            case EquipResultCode.overlaped_equip_key:
                msgKey = 90002; // 내부 에러
                break;

            case EquipResultCode.cannot_equip:
                msgKey = 1001; //착용할 수 없는 장비
                break;

            case EquipResultCode.cannot_find:
                msgKey = 90003; // 시스템 에러
                break;
        }

        // One popup with an OK button is shown whatever the code.
        GlobalUIManager.instance.MessageBox.Popup(msgKey, MSG_BTN_STYLE.OK);
    }

    #region member variables
    [SerializeField]    InventoryCtrler     m_invenCtrler;
    #endregion

    #region prooerty
    /// <summary>
    /// The public setter replaces the controller assigned in the inspector.
    /// </summary>
    public InventoryCtrler invenCtrler { get { return m_invenCtrler; } set { m_invenCtrler = value; } }

    #endregion
}
