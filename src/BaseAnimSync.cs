/*
 * Runs only when the bundle system is in package mode: Sync instantiates the scene-item FBX named
 * by m_resourceName, adds its Animation clip to this object's Animation component under the
 * instance's name, then destroys the instance.
 */
using UnityEngine;


public class BaseAnimSync : MonoBehaviour
{
	public enum PackLoaderType
	{
		SceneItem = 0,
	};
	
	[SerializeField]
	protected string				m_resourceName;
	[SerializeField]
	PackLoaderType	m_loaderType;
	
	void Start()
	{
		if( SystemManager.Instance.bundleLoadSystem.packageMode == true )
			Sync();
	}
	
	protected virtual void Sync()
	{
		BundleLoadSystem loadSystem = SystemManager.Instance.bundleLoadSystem;
		string defaultModel = m_resourceName;
		
		GameObject idleModel = null;
		Animation defaultAni 	= null;
		
		switch(m_loaderType)
		{
			case PackLoaderType.SceneItem :
			{
				idleModel 	= Instantiate(loadSystem.sceneDataLoader.sceneItemLoader.GetFbx( defaultModel)) as GameObject;
				defaultAni 	= idleModel.GetComponent<Animation>();
			}
			break;
				
		}
		
		animation.AddClip(defaultAni.clip, defaultAni.name);	
		Destroy(idleModel);
	}

}
