/*
 * Shows dialog balloons over characters, forwards trap contacts, drops falling obstacles and swaps
 * character costumes. When TalkBoxTrigger fires, it shows the first dialog for each living talker.
 * Each balloon's life-end callback then shows the next dialog until the talker's dialog count is
 * used up. TrapTrigger passes collider events to a trap and fires a mission-end trigger on the
 * same object. CostumeChanger loads item models and textures asynchronously by equip slot. While
 * loads started before Start are pending, it keeps the base renderer hidden with a counter, then
 * attaches results to bones with enchant effects chosen by level.
 */
using UnityEngine;
using System;

public class TalkBoxTrigger : BaseContectTrigger
{
	[SerializeField] private BaseCharInfo[] 	m_talkers;			// 말하고자 하는 대상들!
	/// <summary>
	/// Each entry holds its talker, the balloon shown for it and the index of the next dialog;
	/// callbacks find their entry again by comparing balloons.
	/// </summary>
	[SerializeField] private TalkBoxInfo[] 		m_talkingInfos;
	[SerializeField] private bool				m_random = true;

	#region PublicMethods

	public override void FireTrigger()
	{
		base.FireTrigger();

		// Talk lt talkers
		foreach( TalkBoxInfo info in m_talkingInfos )
		{
			// Entries with no talker or a dead one are skipped and keep whatever balloon they held
			// before.
			if( info.m_talker == null || !info.m_talker.alive )
				continue;

			// Resetting to zero makes every firing replay from the first dialog; the same index
			// also counts how many dialogs were shown, which bounds the chain in
			// OnTalkBaloonLifeEnd.
			info.m_dialogArrayIndex = 0;
			
			// Requires the current scene main to be a PickingMovableSceneMain; the as cast yields
			// null for any other scene type.
			PickingMovableSceneMain scenemaMain = SystemManager.Instance.sceneMain as PickingMovableSceneMain;
			// The returned balloon is stored so that OnTalkBaloonLifeEnd can map its caller back
			// to this entry through GetTalkerIndex.
			info.m_baloon = scenemaMain.GameUIMgr.Talk( info.m_talker, info.m_talker.reactor.GetDialog( GetDialogID( info ) ) );
			++info.m_dialogArrayIndex;

			// Callback을 걸자!
			info.m_baloon.lifeEndCB = new TalkBaloonLifeEndCB( OnTalkBaloonLifeEnd );
		}
	}

	/// <summary>
	/// With m_random set, -1 is passed to GetDialog for every line; otherwise the running index is
	/// passed, so dialogs are asked for in order 0, 1, 2 and so on.
	/// </summary>
	private int GetDialogID( TalkBoxInfo info )
	{
		if( m_random )
			return -1;

		return info.m_dialogArrayIndex;
	}

	/// <summary>
	/// Talk reuses the talker's one balloon (GameUIManager.GetTalkbaloon), so m_baloon and this
	/// callback stay set and the dialogs keep following one another until the count is reached.
	/// </summary>
	public void OnTalkBaloonLifeEnd( TalkBaloon cbCaller )
	{
		// GetTalkerIndex returns -1 when no entry holds this balloon.
		int talkerIndex = GetTalkerIndex( cbCaller );
		TalkBoxInfo info = m_talkingInfos[ talkerIndex ];

		// 다이얼로그가 바뀌면.. 다시 출력해 준다!
		if( !info.m_talker.alive )
			return;

		// Example with m_random off and a count of 3: firing shows dialog 0 (index becomes 1), two
		// life-ends show dialogs 1 and 2, and the third life-end sees 3 == 3 and stops. With
		// m_random on, the index still rises, so the count still limits how many lines appear.
		if( info.m_dialogArrayIndex == info.m_talker.reactor.GetDialogCount() )
			return;

		PickingMovableSceneMain scenemaMain = SystemManager.Instance.sceneMain as PickingMovableSceneMain;
		scenemaMain.GameUIMgr.Talk( info.m_talker, info.m_talker.reactor.GetDialog( GetDialogID( info ) ) );
		++info.m_dialogArrayIndex;
	}
	#endregion PublicMethods
	
	#region PrivateMethods

	/// <summary>
	/// Compares balloons by reference and returns the first matching entry's position.
	/// </summary>
	private int		GetTalkerIndex( TalkBaloon baloon )
	{
		for( int ix = 0; ix < m_talkingInfos.Length; ++ix )
		{
			if( m_talkingInfos[ix].m_baloon == baloon )
				return ix;
		}

		return -1;
	}
	#endregion PrivateMethods
}

/// <summary>
/// Forwards the contact events from BaseContectTrigger to m_Trap, and can disable its own collider
/// after the first exit.
/// </summary>
public class TrapTrigger : BaseContectTrigger 
{
	[SerializeField] private BaseTrap m_Trap;
	[SerializeField] private bool m_bOneTime = true;

	protected override void Enter( Collider other )
	{ 
		m_Trap.TrapEnter( other ); 

		// Requires a MissionEndScenemaTrigger on the same GameObject; it is fired on every enter,
		// right after the trap handles the contact.
		MissionEndScenemaTrigger endMissionScenema = GetComponent<MissionEndScenemaTrigger>();
		endMissionScenema.FireTrigger();
	}

	protected override void Stay( Collider other ) { m_Trap.TrapStay( other ); }
	protected override void Exit( Collider other ) 
	{ 
		m_Trap.TrapExit( other );
		// Disabling the collider after the first exit stops any later Enter, Stay or Exit from
		// reaching the trap.
		if( m_bOneTime )
			collider.enabled = false;
	}
}

/// <summary>
/// Lets other code release the FreeFaller children under this object on demand.
/// </summary>
public class ObstacleTransformer : MonoBehaviour
{
	void Start()
	{
		// SetChildGravity acts only on true, so this call leaves the children as they are.
		SetChildGravity( false );
	}

	#region PublicMethod
	public void SetGravity( bool bValue )
	{
		SetChildGravity( bValue );
	}

	#endregion

	#region PrivateMethod
	private void SetChildGravity( bool bValue )
	{
		if( bValue )
		{
			// GetComponentsInChildren also returns a FreeFaller on this object itself; each
			// SetGravity(true) call calls StartFall on every one found again.
			FreeFaller[] faller = GetComponentsInChildren<FreeFaller>();

			foreach( var oneFreeFaller in faller )
			{
				oneFreeFaller.StartFall();
			}
		}
	}
	#endregion
}

/// <summary>
/// ChangeCostume starts a load and hides m_baseRenderer. The matching callback attaches the result
/// and calls ShowRenderer, which shows the renderer again once all hides are balanced.
/// </summary>
public class CostumeChanger : MonoBehaviour
{
	[SerializeField] private bool m_useAniUpdate;

	[SerializeField] private GameObject m_baseModel;
	[SerializeField] protected SkinnedMeshRenderer m_baseRenderer;
	[SerializeField] private PC_JOB m_job;

	[SerializeField] private Animation m_childAnimation;
	/// <summary>
	/// Falls back to the first Animation found in the children when none is assigned.
	/// </summary>
	private Animation childAnimation
	{
		get
		{
			if( m_childAnimation == null )
				m_childAnimation = GetComponentInChildren<Animation>();
			return m_childAnimation;
		}
	}

	/// <summary>
	/// Both arrays are indexed by (int)Bone_ID; m_boneModels holds the object currently attached to
	/// each bone so it can be destroyed when replaced.
	/// </summary>
	[SerializeField] Transform[] m_bones = new Transform[ 10 ];
	[SerializeField] GameObject[] m_boneModels = new GameObject[ 10 ];

	private ItemTableXmlLoader m_itemTbl;
	/// <summary>
	/// Taken lazily from SystemManager on first use and cached afterwards.
	/// </summary>
	protected ItemTableXmlLoader itemTbl
	{
		get
		{
			if( m_itemTbl == null )
				m_itemTbl = SystemManager.Instance.itemTbl;
			return m_itemTbl;
		}
	}

	/// <summary>
	/// Virtual so that a subclass can supply the job used for wing paths and weapon enchant
	/// effects.
	/// </summary>
	protected virtual PC_JOB job
	{
		get
		{
			return m_job;
		}
	}

	/// <summary>
	/// The single armor enchant effect currently attached; AttachEnchantArmorEffect replaces it.
	/// </summary>
	private GameObject m_armorEnchantGO;
	/// <summary>
	/// Counts hides still waiting for a callback. Example: the body slot hides twice (count 2), the
	/// main-texture callback brings it to 1, and the specular callback brings it to 0, which
	/// enables the renderer.
	/// </summary>
	private int m_rendererHideCount = 0;

	/// <summary>
	/// True only until Start runs, so the renderer is hidden only for costume changes requested
	/// before Start.
	/// </summary>
	private bool m_loadingTimeCall = true;

	void Start()
	{
		m_loadingTimeCall = false;
	}

	#region protected
	void Update()
	{
		// With m_useAniUpdate set, the child animation is restarted in the first frame after it
		// stops, so it loops.
		if( m_useAniUpdate )
			if( false == childAnimation.isPlaying )
				childAnimation.Play();
	}

	private void HideRenderer()
	{
		// After Start this returns without counting, and the matching ShowRenderer then finds a
		// zero count and does nothing.
		if( !m_loadingTimeCall )
			return;

		m_baseRenderer.renderer.enabled = false;
		++m_rendererHideCount;
	}

	private void ShowRenderer()
	{
		if( m_rendererHideCount > 0 )
		{
			// The count never drops below zero, and the renderer is enabled only on the step that
			// reaches zero.
			if( --m_rendererHideCount == 0 )
				m_baseRenderer.renderer.enabled = true;
		}
	}

	#endregion

	#region PublicMethod
	/// <summary>
	/// Returns false only when the item code is not in the item table. Slots other than arm, body
	/// and wing return true without loading anything.
	/// </summary>
	public bool ChangeCostume( uint item_code, int level )
	{
		ItemTableData itemInfo = itemTbl.GetItem( item_code );
		if( itemInfo == null )
		{
			DebugUtil.Error( "CostumeChanger:ChangeModel error! code = " + item_code );
			return false;
		}

		FileSystemUtil fileSystemIns = FileSystemUtil.Instance;

		// The slot and level travel boxed through the loader's object argument and are unboxed in
		// the callbacks to choose the handling.
		LoadModelCostumeParam loadparam;
		loadparam.equipPos	= itemInfo.m_equip_slot;
		loadparam.level = level;
		string modelPath = string.Empty;

		switch( itemInfo.m_equip_slot )
		{
		case cItemEquipStyle.ItemEquipStyle.arm :

			modelPath = string.Format( "Data/Common/Prefabs/Char/Item/{0}", itemInfo.m_graphicDataPath);
			HideRenderer();
			fileSystemIns.CoInstanceLoadGameObj( modelPath, LoadModelCB, loadparam );	
			break;

		case cItemEquipStyle.ItemEquipStyle.body :
			string extend = ".tga";
			// The body slot loads the same texture file twice: once as the main texture and once
			// for the specular slot, each with its own hide.
			modelPath = string.Format( "Data/Common/Model/FBX_Model/{0}{1}", itemInfo.m_graphicDataPath, extend);
			HideRenderer();
			BundleLoadSystem bundleLoadSystemIns2 = SystemManager.Instance.bundleLoadSystem;
			// In package mode, textures come from the pack loader under an Assets/Resources/ path,
			// and the ByPack callbacks cast the object to Texture.
			if( bundleLoadSystemIns2.packageMode )
			{
				bundleLoadSystemIns2.pcPackLoader.LoadPcTexture( "Assets/Resources/" + modelPath, LoadTextureCBByPack, loadparam );
			}
			else
			{
				fileSystemIns.CoInstanceLoadTexture( modelPath, LoadTextureCB, loadparam, true );
			}

			// This second hide pairs with the specular callback, so the renderer stays hidden
			// until both textures have arrived.
			HideRenderer();
			if( bundleLoadSystemIns2.packageMode )
			{
				bundleLoadSystemIns2.pcPackLoader.LoadPcTexture( "Assets/Resources/" + modelPath, LoadTextureCB_SpeculerByPack, loadparam );
			}
			else
			{
				fileSystemIns.CoInstanceLoadTexture( modelPath, LoadTextureCB_Speculer, loadparam, false );
			}
			break;

		case cItemEquipStyle.ItemEquipStyle.wing :
			// The wing path prefix depends on job, so each job loads its own wing model.
			modelPath = Wing.GetWingPath( job ) + itemInfo.m_graphicDataPath;
			HideRenderer();
			fileSystemIns.CoInstanceLoadGameObj( modelPath, LoadModelCB, loadparam );	
			break;
		}

		return true;
	}

	public void LoadModelCB( ResourceLoadHadle handle, object loadval )
	{
		// Unity's overloaded equality makes this true once the component is destroyed, for example
		// when a load finishes after the scene has changed.
		if(this == null)
			return;

		LoadModelCostumeParam loadparam2 = (LoadModelCostumeParam)loadval;

		switch( loadparam2.equipPos )
		{
		case cItemEquipStyle.ItemEquipStyle.arm :
			ProcessLoadArmCB( handle.ReturnObj, loadparam2.level );
			break;
			
		case cItemEquipStyle.ItemEquipStyle.wing :
			ProcessLoadWingCB( handle.ReturnObj, loadparam2.level );
			break;
		}

		// Balances the HideRenderer from the arm or wing branch of ChangeCostume.
		ShowRenderer();
	}

	public void LoadTextureCBByPack( UnityEngine.Object obj, object loadval)
	{
		Texture returnTexture = (Texture)obj;
		LoadTextureCB( returnTexture, loadval );
	}
	
	public void LoadTextureCB( Texture returnTexture, object loadval )
	{
		// A failed texture load still calls ShowRenderer, so a renderer hidden for this load
		// does not stay hidden.
		if(returnTexture == null)
		{
			Debug.LogWarning("LoadTextureCB: texture laod failed!");
			if( this != null && m_baseRenderer != null )
				ShowRenderer();
			return;
		}

		// 콜백함수가 호출되는 시점에서..
		// 이게 사라지는 경우가 있다. 잠시 씬을 로딩중일 때 호출되는 경우 따위. 그냥 null체크를 해준다..
		if(this == null)
		{
			return;
		}

		if( m_baseRenderer == null )
			return;

		LoadModelCostumeParam loadparam2 = (LoadModelCostumeParam)loadval;

		switch( loadparam2.equipPos )
		{
		case cItemEquipStyle.ItemEquipStyle.body :
			// Reading material gives this renderer its own material instance, which OnDestroy
			// destroys.
			m_baseRenderer.material.SetTexture("_MainTex", returnTexture );
			// Replaces any previous armor effect with one that matches the new level.
			AttachEnchantArmorEffect( loadparam2.level );
			break;
		}

		ShowRenderer();
	}

	public void LoadTextureCB_SpeculerByPack( UnityEngine.Object obj, object loadval)
	{
		Texture returnTexture = (Texture)obj;
		LoadTextureCB_Speculer( returnTexture, loadval );
	}
	
	public void LoadTextureCB_Speculer( Texture returnTexture, object loadval )
	{
		if(returnTexture == null)
		{
			Debug.LogWarning("LoadTextureCB: texture laod failed!");
			if( this != null && m_baseRenderer != null )
				ShowRenderer();
			return;
		}

		// 콜백함수가 호출되는 시점에서..
		// 이게 사라지는 경우가 있다. 잠시 씬을 로딩중일 때 호출되는 경우 따위. 그냥 null체크를 해준다..
		if(this == null)
		{
			return;
		}

		if( m_baseRenderer == null )
			return;

		LoadModelCostumeParam loadparam2 = (LoadModelCostumeParam)loadval;

		switch( loadparam2.equipPos )
		{
		case cItemEquipStyle.ItemEquipStyle.body :
			m_baseRenderer.material.SetTexture("_SpecTex", returnTexture );
			break;
		}

		ShowRenderer();
	}

	protected virtual void ProcessLoadArmCB( GameObject ReturnObj, int level )
	{
		if(ReturnObj == null)
		{
			return;
		}

		// 강화단계가 일정 이상이면 무기에 별도의 이펙트를 붙여준다.
		if( level >= ItemManager.m_enchantEffectLimitLv )
		{
			AttachEnchantWeaponEffect( ReturnObj, level );
		}

		Bone_ID boneIndex = Bone_ID.BONE_HAND_R;

		// The new weapon takes the right-hand slot first; the old one is kept aside and destroyed
		// only after the new one has been attached.
		GameObject deleteObj = m_boneModels[(int)boneIndex];
		m_boneModels[(int)boneIndex] = ReturnObj;
		
		Transform trans = m_boneModels[(int)boneIndex].transform;
		if(trans == null)
		{
			return;
		}
		Transform boneTrans = m_bones[(int)boneIndex];

		if(boneTrans == null)
		{
			return;
		}
		
		// The prefab's own local offset and rotation are saved before reparenting and restored
		// after it, so they apply relative to the bone.
		Vector3 localPos = trans.localPosition;
		Quaternion localRot = trans.localRotation;
		
		trans.parent = boneTrans;
		trans.position = boneTrans.position;
		trans.rotation = boneTrans.rotation;
		
		trans.localPosition = localPos;
		trans.localRotation = localRot;

		// Scale is forced to one under the bone, unlike the wing path, which keeps the loaded
		// scale.
		trans.localScale = Vector3.one;

		// Matches the weapon's layer, children included, to this character so the same cameras and
		// culling apply.
		SystemUtil.SetLayerRecursively( ReturnObj, this.gameObject.layer );

		if(deleteObj != null)
		{
			Destroy(deleteObj);
		}
	}

	protected virtual void ProcessLoadWingCB( GameObject ReturnObj, int level )
	{
		if(ReturnObj == null)
		{
			return;
		}

		Wing wing = ReturnObj.GetComponent<Wing>();
		// The wing shows its enchant only at or above the separate wing show level.
		wing.enableEnchant = ( level >= ItemManager.m_enchantWingShowLevel );

		Bone_ID boneIndex = Bone_ID.BONE_SPINETOP;

		GameObject deleteObj = m_boneModels[(int)boneIndex];
		m_boneModels[(int)boneIndex] = ReturnObj;
		
		Transform trans = m_boneModels[(int)boneIndex].transform;
		if(trans == null)
		{
			return;
		}
		Transform boneTrans = m_bones[(int)boneIndex];

		if(boneTrans == null)
		{
			return;
		}
		
		Vector3 localPos = trans.localPosition;
		Quaternion localRot = trans.localRotation;
		
		// Because the saved local pose is restored afterwards, setting the parent after the world
		// pose gives the same result as in the arm path.
		trans.position = boneTrans.position;
		trans.rotation = boneTrans.rotation;
		trans.parent = boneTrans;
		
		trans.localPosition = localPos;
		trans.localRotation = localRot;

		SystemUtil.SetLayerRecursively( ReturnObj, this.gameObject.layer );
		
		if(deleteObj != null)
		{
			Destroy(deleteObj);
		}
	}

	/// <summary>
	/// Clears the spine-top slot before destroying, so a later wing load finds nothing to delete.
	/// </summary>
	public virtual void UnEquipWing()
	{
		Bone_ID boneIndex = Bone_ID.BONE_SPINETOP;

		GameObject deleteObj = m_boneModels[(int)boneIndex];
		
		m_boneModels[(int)boneIndex] = null;

		if(deleteObj != null)
		{
			Destroy(deleteObj);
		}
	}

	public Transform GetBone(Bone_ID index)
	{
		return m_bones[ (int)index ];
	}

	public void AttachEnchantEffectObject( GameObject obj, Transform trans )
	{
		obj.transform.position = trans.position;
		Quaternion tempQuater = obj.transform.localRotation;
		obj.transform.parent = trans;
		obj.transform.localRotation = tempQuater;

		SystemUtil.SetLayerRecursively( obj, this.gameObject.layer );
	}

	public void AttachEnchantWeaponEffect( GameObject targetObj, int level )
	{
		// The effect index counts levels above the limit; for example, with a limit of 7, level 9
		// gives index 2 and level 7 gives index 0.
		int index = level - ItemManager.m_enchantEffectLimitLv;
		AttachEnchantWeaponEffectForJob( targetObj, index, job );
	}

	private void AttachEnchantWeaponEffectForJob( GameObject targetObj, int index, PC_JOB job )
	{
		GameObject enchantObj;
		Transform parentObj;

		switch( job )
		{
		case PC_JOB.DOCCI:
			enchantObj = EffectManager.GenerateEnchantWeaponCat( index );
			parentObj = targetObj.transform;
			break;
		case PC_JOB.JAKO:
			enchantObj = EffectManager.GenerateEnchantWeaponChipmunk( index );
			parentObj = targetObj.transform;
			break;
		case PC_JOB.GOMGOM:
			enchantObj = EffectManager.GenerateEnchantWeaponBear( index );
			// The bear weapon's effect goes on its child named Tip instead of the weapon root.
			parentObj = targetObj.transform.FindChild( "Tip" );
			break;
		default:
			// An unknown job logs an error and attaches no effect.
			DebugUtil.Error( "AttachEnchantWeaponEffect - Wrong job code : " + job );
			return;
		}

		AttachEnchantEffectObject( enchantObj, parentObj );
	}

	private void AttachEnchantWeaponEffectCat( GameObject targetObj, int index )
	{
		AttachEnchantWeaponEffectForJob( targetObj, index, PC_JOB.DOCCI );
	}

	private void AttachEnchantWeaponEffectChipmunk( GameObject targetObj, int index )
	{
		AttachEnchantWeaponEffectForJob( targetObj, index, PC_JOB.JAKO );
	}

	private void AttachEnchantWeaponEffectBear( GameObject targetObj, int index )
	{
		AttachEnchantWeaponEffectForJob( targetObj, index, PC_JOB.GOMGOM );
	}

	public void AttachEnchantArmorEffect( int level )
	{
		// Releasing first keeps at most one armor effect attached, and a level below the limit
		// leaves none.
		ReleaseEnchantArmorEffect();

		if( level < ItemManager.m_enchantEffectLimitLv )
		{
			return;
		}

		int index = level - ItemManager.m_enchantEffectLimitLv;

		m_armorEnchantGO = EffectManager.GenerateEnchantArmor( index );
		Transform parentObj = this.transform;
		AttachEnchantEffectObject( m_armorEnchantGO, parentObj );
	}

	protected void ReleaseEnchantArmorEffect()
	{
		if( m_armorEnchantGO != null )
		{
			GameObject.Destroy( m_armorEnchantGO );
			m_armorEnchantGO = null;
		}
	}

	// 셰이더 material의 인스턴스이기 때문에 삭제 시에 없애준다.
	private void OnDestroy()
	{
		if( null != m_baseRenderer )
		{
			if( m_baseRenderer.sharedMaterial != m_baseRenderer.material )
			{
				UnityEngine.Object.DestroyImmediate( m_baseRenderer.material );
			}
		}
	}
	#endregion PublicMethod
}
