/*
 * Base for traps: four virtual hooks with empty bodies for enter, stay, exit and the trap effect,
 * plus a serialized continous flag that subclasses read.
 */
using UnityEngine;

public class BaseTrap : MonoBehaviour {

    [SerializeField] protected bool m_continous = false;
    protected bool continous {
        get { return m_continous; }
        set { m_continous = value; }
    }

    public virtual void TrapEnter(Collider other) {

    }

    public virtual void TrapStay(Collider other) {

    }

    public virtual void TrapExit(Collider other) {

    }

    public virtual void DoTrapEffect(Collider other) {
        
    }
}
