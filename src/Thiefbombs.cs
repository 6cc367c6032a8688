/*
 * Summon skill that throws bombs from alternating hands. Each effect point is the next hand bone.
 * Each summoned bomb flies on a parabola to a random NavMesh point in a forward cone.
 */
using UnityEngine;

public class Thiefbombs : MobSummonSkill
{
    private Transform[] m_handBone = new Transform[2];
    private int m_handId = -1;

    [SerializeField]
    private float m_angle = 90.0f;          // x 도 만큼 회전시킴

	public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        m_handBone[0] = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[4]);
        m_handBone[1] = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[5]);        
    }

    public override Vector3 GetEffectPoint()
    {
        return GetNextHand().position;
    }

    /// <summary>
    /// Links the explosion to this skill, then copies the tracer's lob time into it after the
    /// flight starts.
    /// </summary>
    protected override void InitSummonObject(GameObject go)
    {
        DynamiteExplosion component = go.GetComponent<DynamiteExplosion>();
        component.ownSkill = this;

        ParabolicTracer tracer = go.GetComponent<ParabolicTracer>();
        tracer.StartFly(GetBombPosition(go.transform));

        component.flyTime = tracer.lobTime;
    }

    private Transform GetNextHand()
    {
        // Starts at -1, so the first call returns hand 0, then 1, then 0 again.
        m_handId++;
        if (m_handId >= m_handBone.Length)
        {
            m_handId = 0;
        }
        return m_handBone[m_handId];
    }

    private Vector3 GetBombPosition(Transform originTrans)
    {
        // With m_angle 90, the yaw offset lies between -45 and 45 degrees; the rotation is applied
        // to the summoned object's own transform.
        float randAngle = UnityEngine.Random.Range(-m_angle * 0.5f, m_angle * 0.5f);
        originTrans.Rotate(originTrans.up, randAngle);

        // The distance is picked between 0.5 and m_range along the flattened forward direction, at
        // the object's own height.
        float randRange = Random.Range(0.5f, m_range);
        Vector3 forvard = originTrans.forward;
        forvard.y = 0.0f;
        Ray ray = new Ray(originTrans.position, forvard);
        Vector3 point = ray.GetPoint(randRange);
        point.y = originTrans.position.y;

        NavMeshHit result;
        if (NavMesh.SamplePosition(point, out result, 1000.0f, SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job)))
        {
            point = result.position;
        }

        return point;
    }
}
