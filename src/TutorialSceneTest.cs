/*
 * Waits half a second after Start, then starts tutorial sequence 101 through the public entry, so
 * its table lookups run with initCheck false.
 */
using UnityEngine;
using System.Collections;

public class TutorialSceneTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Start_delayed());
	}

    private IEnumerator Start_delayed()
    {
        yield return new WaitForSeconds(0.5f);

        SystemManager.Instance.tutorialManager.StartTutorialSequence(101);
    }
}
