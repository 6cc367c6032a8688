using UnityEngine;

//for event return poit
public class DummyAnimEventReceiver : MonoBehaviour 
{

    //--------------------------
    //footStep event return point
    //--------------------------
    void OnFootStep()
    {
    }
}
