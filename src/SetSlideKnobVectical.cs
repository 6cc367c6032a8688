/*
 * Turns the UISlider's knob 90 degrees about z, waiting until after the first fixed update that
 * follows Start.
 */
using UnityEngine;
using System.Collections;

public class SetSlideKnobVectical : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(KnobSetting());
    }

    IEnumerator KnobSetting()
    {
        yield return new WaitForFixedUpdate();
        gameObject.GetComponent<UISlider>().GetKnob().transform.Rotate(0, 0, 90);
    }
}
