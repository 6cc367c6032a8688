/*
 * Holds the UIIconSlot children of a panel and lets callers attach, read, clear and load icons by
 * slot index. Setup is driven by Update: once the user record on SystemManager exists, Initialize
 * scans the slots a single time, and from then on the index-based members work. For two frames
 * after Awake the initInputBlock flag is true. Subclasses extend behaviour through the virtual
 * click handlers and the after-attach and after-clear hooks.
 */
using UnityEngine;
using System.Collections;

public class IconManager : MonoBehaviour {
	private UIIconSlot[] m_IconSlots;

	/// <summary>
	/// True once ScanSlot has run; SlotCount, GetSlot and the attach and clear methods index the
	/// slot array and need this to be true first.
	/// </summary>
	public bool SlotReady() { if(m_IconSlots == null) return false; return true; }

	private bool m_isInit = false;
	private bool m_iconScanned = false;

	public int SlotCount {
		get {
			return m_IconSlots.Length;
		}
	}

	private bool m_initBlockTiming = true;
	protected bool initInputBlock { get { return m_initBlockTiming; } }

	void Awake() {
		StartCoroutine(AfterStart());
	}

	/// <summary>
	/// Yields two frames, so initInputBlock stays true through the first two frames after Awake.
	/// </summary>
	IEnumerator AfterStart() {
		m_initBlockTiming = true;
		for(int i = 0; i < 2; ++i) {
			yield return null;
		}

		m_initBlockTiming = false;
	}

	protected virtual void Initialize()
	{
		if(m_iconScanned == false)
			ScanSlot();

		m_isInit = true;
	}

	/// <summary>
	/// Polls every frame until a user record exists, so slot scanning waits for login data.
	/// </summary>
	public void Update()
	{
		if(m_isInit == false)
		{

			if(SystemManager.Instance.userInfo.user != null)
			{
				Initialize();
				m_isInit = true;
			}
		}

	}

	public virtual void ScanSlot()
	{
		m_iconScanned = true;
		// Passing false skips inactive children, so slots hidden at scan time are not indexed and
		// the indices count only active slots.
		m_IconSlots = GetComponentsInChildren<UIIconSlot>(false);
	}

	public UIIcon GetIcon(int index)
	{
		UIIcon icon = null;
		UIIconSlot slot = GetSlot(index);
		if(slot != null)
			icon = slot.icon;

		return icon;
	}

	public virtual UIIconSlot GetSlot(int index)
	{
		return m_IconSlots[index];
	}


	public GameObject AttachIconObj(int index, GameObject obj)
    {
		
		GameObject returnIconObj = GetSlot(index).AttachIcon(obj);
		OnAfterAttachIcon(index);

		return returnIconObj;
	}

	public void AttachIconSimple(int index, GameObject obj)
	{
		GetSlot(index).SimpleAttachIcon(obj);
		OnAfterAttachIcon(index);
	}


	public virtual void OnIconClick_1()
	{
		 DebugUtil.Log("IconManager:OnIconClick_1 is called");
	}

	public virtual void OnIconClick_2()
	{
		 DebugUtil.Log("IconManager:OnIconClick_2 is called");
	}

	public virtual void OnIconClick_3()
	{
		 DebugUtil.Log("IconManager:OnIconClick_3 is called");
	}


	public void ClearIconObj()
	{

		UIIcon icon = null;
		// Slots with neither an icon nor an icon object are skipped; each detached icon's
		// GameObject is destroyed, and the hook runs once at the end.
		foreach(UIIconSlot slot in m_IconSlots)
		{

			if(slot.icon == null && slot.iconObject == null)
				continue;

			icon = slot.DetachIcon();

			if(icon != null)
				Destroy(icon.gameObject);

		}

		OnAfterClearIconObj();
	}

	public GameObject LoadIcon(string iconPath)
	{
		GameObject icon = null;

		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;		
		if(bundleLoadSystem.packageMode)
		{
			// Bundle lookups use paths relative to the Resources folder, so that prefix is
			// stripped.
			iconPath = iconPath.Replace("Assets/Resources/", string.Empty);

			// This code is for bundle mode (android & iphone)
			icon = (GameObject)FileSystemUtil.Load(iconPath);
		}
		else
		{
			// This code is for editor mode
			icon = (GameObject)FileSystemUtil.Load(iconPath);
		}
		
		if(icon == null)
		{
			DebugUtil.Error("IconManager:LoadIcon error path = " + iconPath);
			return null;
		}

		if(bundleLoadSystem.packageMode)
		{
			// In package mode the material's shader is replaced with the one Shader.Find returns
			// for the same name.
			if(icon.renderer && icon.renderer.sharedMaterial)
			{
				icon.renderer.sharedMaterial.shader = Shader.Find(icon.renderer.sharedMaterial.shader.name);
			}
		}

		return icon;
	}

	protected virtual void OnAfterAttachIcon(int index)
	{
	}

	protected virtual void OnAfterClearIconObj()
	{
	}

}
