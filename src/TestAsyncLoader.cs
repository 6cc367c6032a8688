/*
 * A loading test. A coroutine spawns copies of obj at random positions over many frames, while
 * OnGUI shows the spawn count and a clickable button, so you can watch how responsive the game
 * stays during the load.
 */
using UnityEngine;
using System.Collections;

public class TestAsyncLoader : MonoBehaviour
{
    public GameObject obj;

    private int number = 0;
    private string loadingStatus = string.Empty;
    private int buttonCount = 0;

    /// <summary>
    /// Each step of the j loop creates 100 instances and then yields null to wait one frame. With
    /// 10 × 40 steps, that spreads the work over 400 frames.
    /// </summary>
    IEnumerator DoLoading()
    {
        for(int i = 0; i < 10; ++i)
        {
            for(int j = 0; j < 40; ++j)
            {
                for (int z = 0; z < 100; ++z)
                {
                    // x and y are random in the range -100 to 100, z is 0, and the rotation is the
                    // identity.
                    float x = Random.Range(-100.0f, 100.0f);
                    float y = Random.Range(-100.0f, 100.0f);
                    float zz = 0.0f;

                    Instantiate(obj, new Vector3(x, y, zz), Quaternion.Euler(0, 0, 0));

                    ++number;
                }

                yield return null;
            }
        }

        DebugUtil.Log("Loading Done");

        yield break;
    }

	void Awake () 
    {
	}
	
	/// <summary>
	/// Unity runs a Start that returns IEnumerator as a coroutine, so the loading begins without a
	/// separate StartCoroutine call.
	/// </summary>
	IEnumerator Start ()
	{
        return DoLoading();
	}

    void Update()
    {

    }
	
    void OnGUI()
    {
        // Rebuilt on every OnGUI call, so the label follows number and buttonCount as they change.
        loadingStatus = "loading : " + number + "/100000, Button pressed: " + buttonCount;
        GUI.Label(new Rect(0, 0, 256, 32), loadingStatus);

        if(GUI.Button(new Rect(0, 48, 256, 32), "Button"))
        {
            buttonCount++;
        }
    }
}
