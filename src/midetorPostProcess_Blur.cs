using UnityEngine;

/// <summary>
/// This component has no behaviour: its Start and Update bodies are empty.
/// </summary>
public class midetorPostProcess_Blur : MonoBehaviour {
	// Use this for initialization
	
	void Start () {
		
	}
	// Update is called once per frame
	
	void Update () {
		
	}
}
