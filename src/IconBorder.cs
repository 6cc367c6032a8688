/*
 * Shows one of three border looks. It maps State to a panel index of the UIPanelManager on the
 * same object and brings that panel in immediately.
 */
using UnityEngine;

public class IconBorder : MonoBehaviour
{
	public enum State
	{
		Active,
		Passive,
		Disabled,
	}

	private UIPanelManager iconpanel;
	
	private State curstate;
	public State CurrentState
	{
		get { return curstate; }
		set { 
			curstate = value; 
			
			int state = -1;
            switch (value)
            {
                case State.Active:
                    state = 0;
                    break;
                case State.Passive:
                    state = 1;
                    break;
                case State.Disabled:
                    state = 2;
                    break;
            }
        
			// Active, Passive and Disabled map to panels 0, 1 and 2. The setter needs Awake to
			// have set iconpanel first, and Awake itself sets curstate without bringing in any
			// panel.
			iconpanel.BringInImmediate(state);
		}
	}

	void Awake()
	{
		this.curstate = State.Active;
		iconpanel = gameObject.GetComponent<UIPanelManager>();
	}
	
}
