/*
 * In package mode, queues each icon at its first Start with the icon pack loader, keyed by the
 * GameObject name minus "(Clone)".
 */
using UnityEngine;

public class GameIcon : UIIcon
{
    private static string skill_name_tag = "NO.";
    public override void Start()
    {
		if(m_started == true)
			return;

	    base.Start();
		
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if(bundleLoadSystem.packageMode)
		{
		    string iconName = this.name.Replace("(Clone)", string.Empty);
		    bundleLoadSystem.iconPackLoader.PushIconResourceQue(iconName, gameObject);
		}
	}
}
