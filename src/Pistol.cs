/*
 * Fires one bullet prefab per Fire call, parents it under the effect manager and triggers the
 * muzzle flash. GetSpawnPosition and MuzzleFlashFire are virtual, so a subclass can change where
 * bullets appear and which flash fires. InitWeapon measures spawnHeight from a bone of the owner's
 * animation.
 */
using UnityEngine;

public class Pistol : Weapon
{
    public GameObject   bulletPrefab;
    public Transform spawnPoint;
    

    public float frequency = 10.0f;
    public float coneAngle = 1.5f;
	public float damagePerSecond = 20.0f;
	public float forcePerSecond = 20.0f;

    public bool firing = false;    
    public GameObject   muzzleFlashFront;   
	[SerializeField]
	PreCalcRaycast raycast;
	[SerializeField]
	Transform rayTrans;
	[SerializeField]
	protected MuzzleFlash m_muzzleFlash;

	[SerializeField]
	internal float spawnHeight = 0;
	public float hitSoundVolume = 0.5f;

	public override void InitWeapon(BaseCharInfo owner)
	{
		base.InitWeapon(owner);

		Animation aniHandle = owner.actorCtrler.aniStateController.aniHandler.aniHandle;
		CalcSpawnHeight(aniHandle.transform, owner.transform);
		
	}
	public virtual void CalcSpawnHeight(Transform aniTransform, Transform ownerTransform)
	{
		string[] bone_string = Find_char_bone_names.Bone_String;
		
		Transform Rarm = aniTransform.Find(bone_string[8]);
		
		
		// The bone's height above the owner's origin; the bone is the one at index 8 of
		// Bone_String.
		spawnHeight = Rarm.position.y - ownerTransform.position.y;
	}

    public override void Fire(BaseCombatAgent caller)
    {
        GameObject go;
        BaseBullet shot;

		// Only the horizontal distance to the spawn point matters, because 954 zeroes the y that
		// 952 sets. The bullet starts that far along the caller's forward ray, at the spawn
		// point's height. Example: a spawn point 0.3 to the side and 0.4 ahead gives distance 0.5,
		// so the bullet starts 0.5 straight ahead.
		Vector3 offset = GetSpawnPosition() - caller.transform.position;
		offset.y = caller.transform.position.y;
		Vector3 horizontalOffset = offset;
		horizontalOffset.y =  0;
		float distance = horizontalOffset.magnitude;
		Ray ray = new Ray(caller.transform.position, caller.transform.forward);
		Vector3 sPos = ray.GetPoint(distance);
		sPos.y = GetSpawnPosition().y;

		go = (GameObject)Instantiate(bulletPrefab, sPos, caller.transform.rotation);
		shot = go.GetComponent<BaseBullet>();
		go.transform.parent = EffectManager.Instance.transform;
		shot.Shot(caller);
		MuzzleFlashFire();
	}

	protected virtual Vector3 GetSpawnPosition()
	{
		return spawnPoint.position;
	}
	protected virtual void MuzzleFlashFire ()
	{
		m_muzzleFlash.Fire();
	}
}
