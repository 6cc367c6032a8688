/*
 * Purchase button inside a skill list item. At Awake it routes the UIButton's click to OnClick,
 * which raises Clicked with the parent SkillListItem's skill code and this button's PurchaseType.
 * Amount writes the price into the child SpriteText. SetMaster disables the button and shows a
 * localized mastery label instead of the price.
 */
using System;
using UnityEngine;

public class BuyButton : MonoBehaviour
{
	public class EventArgs : System.EventArgs
	{
		public int skillcode;
		public PurchaseType purchasetype;
	}
	
	public enum PurchaseType
	{
		Caramel,
		Leaf,
	}
	
	public PurchaseType Type;
	
	public EventHandler<EventArgs> Clicked;
	
	private SpriteText sprtext;
	private UIButton buttonobj;
	private SkillListItem parentobj;

	public int Amount
	{
	    set { sprtext.Text = value.ToString(); }
	}
	
	void Awake()
	{
		sprtext = gameObject.GetComponentInChildren<SpriteText>();
		buttonobj = gameObject.GetComponent<UIButton>();
		// The direct parent must hold a SkillListItem, because OnClick reads its SkillCode.
		parentobj = transform.parent.GetComponent<SkillListItem>();
		
		buttonobj.scriptWithMethodToInvoke = this;
		// The UIButton calls the method by name, so renaming OnClick stops clicks from arriving.
		buttonobj.methodToInvoke = "OnClick";
	}
	
	public void Enable(bool enable)
	{
		buttonobj.controlIsEnabled = enable;
	}
	
	private void OnClick()
	{
		if( Clicked != null )
        {
            EventArgs ea = new EventArgs();
            ea.skillcode = parentobj.SkillCode;
            ea.purchasetype = Type;
            
            Clicked( this, ea );
        }
    	
	}
	
	
	// Masteried skill
	public void SetMaster()
	{
		Enable(false);
		string trainingMaster = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow((int)ST_UI.TRAINING_MASTER).text;
		sprtext.Text = trainingMaster;
	}
}
