/*
 * An editor-only test button. Outside the editor it destroys its own GameObject in Awake. A click
 * sends a tutorial status request that sets the server to state 0 with the died flag 0, or, when
 * m_resetToEnd is set, to 1006 with 1.
 */
using UnityEngine;

public class TutorialTestResetButton : MonoBehaviour {
    [SerializeField]
    private bool m_resetToEnd;

    void Awake()
    {
        if (!Application.isEditor)
        {
            Destroy(gameObject);
        }
    }

    void Start() 
    {
        UIButton btn = GetComponent<UIButton>();

        // Wires the UIButton to OnClick by name, so renaming OnClick breaks the link.
        btn.scriptWithMethodToInvoke = this;
        btn.methodToInvoke = "OnClick";
    }

    void OnClick()
    {
        ReqTutorialStatus reqParam = new ReqTutorialStatus();
        
        if(!m_resetToEnd)
        {
            reqParam.tut = 0; //튜토리얼 시작 처음으로
            reqParam.die = 0;
        }
        else
        {
            reqParam.tut = 1006; //튜토리얼 종료
            reqParam.die = 1;
        }

        PacketDef statePacket;
        // Passes a null callback, so no reply is handled and the local userInfo tutorial state
        // does not change.
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TutorialStatus, out statePacket))
        {
            ((TutorialStatusSR)statePacket).RequestTutorialStatus(null,
                                                                  reqParam);
        }

    }
}
