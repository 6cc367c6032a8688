/*
 * Sets up a UIButton once. On Start it points the button at the global charge panel, with a method
 * name made of "Popup" and the chosen tab, then removes itself. If there is no GlobalUIManager,
 * the button is left as it was.
 */
using UnityEngine;

public class ButtonLinkToChargePanel : MonoBehaviour
{
    [SerializeField]
    ChargeType m_startingTab;

	// Use this for initialization
	void Start ()
    {
        GlobalUIManager uiManager = GlobalUIManager.instance;

        if (uiManager != null)
        {
            UIButton myButton = GetComponent<UIButton>();

            string invokeMethodName = "Popup";

            // For example, Leaf produces "PopupLeaf". A ChargeType not listed leaves the bare
            // "Popup".
            switch (m_startingTab)
            {
                case ChargeType.Caramel:
                    invokeMethodName += "Caramel";
                    break;

                case ChargeType.Leaf:
                    invokeMethodName += "Leaf";
                    break;

                case ChargeType.Stamina:
                    invokeMethodName += "Stamina";
                    break;

                case ChargeType.Ticket:
                    invokeMethodName += "Ticket";
                    break;

                default:
                    break;
            }
            
            myButton.scriptWithMethodToInvoke = uiManager.ChargePanel;
            myButton.methodToInvoke = invokeMethodName;
        }

        // Destroys only this component, not the button's GameObject, and does so whether or not
        // the wiring happened.
        Destroy(this);
	}
}
