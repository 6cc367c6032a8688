/*
 * MonoBehaviour whose Start and Update are both empty.
 */
using UnityEngine;

public class ObstacleBase : MonoBehaviour {

	void Start()
	{
		
	}
	
	void Update(){
		
	}
}
