using UnityEngine;

/// <summary>
/// Maps the Unity lifecycle onto overridable hooks: Init in Awake, Connect in Start, UpdateHelper
/// every frame, DisConnect on destroy.
/// </summary>
public class BaseHelperEffect : MonoBehaviour 
{
	void Awake()
	{
		Init();
	}
	
	// Use this for initialization
	void Start ()
	{
		Connect();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateHelper();	
	}
	
	void OnDestroy()
	{
		DisConnect();
	}
	
	protected virtual void Init() {}
	protected virtual void Connect() {}
	protected virtual void UpdateHelper() {}
	protected virtual void DisConnect() {}
}
