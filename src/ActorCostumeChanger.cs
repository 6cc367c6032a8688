/*
 * Changes a character's costume using its job and its base arm and body asset paths, all read from
 * its BaseCharInfo. That component and the PcInfo are found on first access and cached. When an
 * arm object arrives, the base class handles it first, and then the weapon is attached to the
 * PcInfo if one exists. ChangeBaseBody loads main and specular textures, either from bundles with
 * a ".tga" suffix or by a plain load, sets them on the base renderer, and then releases enchant
 * armor effects.
 */
using UnityEngine;

public class ActorCostumeChanger : CostumeChanger
{
	BaseCharInfo			m_charInfo;
	PcInfo					m_pc_info;

	protected	virtual	BaseCharInfo			charInfo
	{
		get
		{
			// GetComponent runs only while the cached field is null, so a missing component is
			// searched for again on every access.
			if (m_charInfo == null)
			{
				m_charInfo = GetComponent <BaseCharInfo>();
			}
			return m_charInfo;
		}
	}
	
	protected	virtual		PcInfo				pc_info
	{
		get
		{
			if (m_pc_info == null)
			{
				m_pc_info = GetComponent <PcInfo>();
			}
			return m_pc_info;
		}
	}
	
	protected	override	PC_JOB		job	{	get {	return charInfo.Job;	}	}

	
	protected override void ProcessLoadArmCB(GameObject ReturnObj, int level)
	{
		Weapon pcWeapon = ReturnObj.GetComponent<Weapon>();
		base.ProcessLoadArmCB(ReturnObj, level);
		
		// Unity's implicit bool on the component means the weapon is attached only when a PcInfo
		// exists on this object.
		if (pc_info)
		{			
			pc_info.AttachWeapon(pcWeapon);
		}
	}
	
	public void ChagneBaseArm()
	{
		GameObject armWeapon = null;
		
		// The prefab path is the fixed item prefab folder followed by the character's base arm
		// path.
		string strTempFilePath = "Data/Common/Prefabs/Char/Item/" + charInfo.baseArmPath;
		
		try
		{
			Object org = null;
			org = FileSystemUtil.Load (strTempFilePath);

			// Any exception from loading or instantiating is caught and only logged with the path.
			armWeapon = (GameObject) GameObject.Instantiate(org);
		}
	  	catch
	    {
			DebugUtil.Error("path error = " + strTempFilePath);
		}

		ProcessLoadArmCB(armWeapon, 0);
	}
	
	//몸체 기본 텍스쳐 변경함수
	public void ChangeBaseBody()
	{
		Texture tempTexture = null;
		string TempFilePath = null;
		
		BundleLoadSystem bundleload = SystemManager.Instance.bundleLoadSystem;
		//bundlePack모드일때
		if(bundleload.packageMode)
		{
			//main
			TempFilePath = "Data/Common/Model/FBX_Model/" + charInfo.baseBodyTexturePath + ".tga";
			// In package mode ".tga" is appended, and the path is passed through MakeBundlePath
			// before it is loaded from the TEXTURES phase.
			FileSystemUtil.MakeBundlePath(ref TempFilePath);
			tempTexture = (Texture)bundleload.LoadResource<Texture>(SCENE_BUNDLE_INFO_PHASE.TEXTURES, TempFilePath);
			m_baseRenderer.material.SetTexture("_MainTex", tempTexture);
			
			//specular
			TempFilePath = "Data/Common/Model/FBX_Model/" + charInfo.baseBodyTextureSPath + ".tga";
			FileSystemUtil.MakeBundlePath(ref TempFilePath);
			tempTexture = (Texture)bundleload.LoadResource<Texture>(SCENE_BUNDLE_INFO_PHASE.TEXTURES, TempFilePath);
			m_baseRenderer.material.SetTexture("_SpecTex", tempTexture);
		}
		else
		{
			//main
			TempFilePath = "Data/Common/Model/FBX_Model/" + charInfo.baseBodyTexturePath;
			// Outside package mode the path is loaded as is, with no extension added.
			tempTexture = (Texture)FileSystemUtil.Load(TempFilePath);
			m_baseRenderer.material.SetTexture("_MainTex", tempTexture);
			
			//specular
			TempFilePath = "Data/Common/Model/FBX_Model/" + charInfo.baseBodyTextureSPath;
			tempTexture = (Texture)FileSystemUtil.Load(TempFilePath);
			m_baseRenderer.material.SetTexture("_SpecTex", tempTexture);
		}
		
		// Enchant armor effects are released only after both textures have been set.
		ReleaseEnchantArmorEffect();
	}
}
