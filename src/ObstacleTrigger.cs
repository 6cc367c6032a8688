using UnityEngine;

/// <summary>
/// Base for obstacle triggers; subclasses override ReleaseTrigger.
/// </summary>
public class ObstacleTrigger : ObserverTirgger {	
	
	/// <summary>
	/// Releases the trigger.(Call by animation event)
	/// </summary>
	public virtual void ReleaseTrigger()
	{
		DebugUtil.Log("ObstacleTrigger:ReleaseTrigger is called! this is not work");
	}
}
