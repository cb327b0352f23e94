// Stand-in for the DynamicBone plug-in (DynamicBone, DynamicBoneCollider): the settings a script
// tunes and the blend weight. It simulates no bones.
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public enum FreezeAxis
    {
        None,
        X,
        Y,
        Z,
    }

    public Transform m_Root;
    public float m_UpdateRate;
    public float m_Damping;
    public AnimationCurve m_DampingDistrib;
    public float m_Elasticity;
    public AnimationCurve m_ElasticityDistrib;
    public float m_Stiffness;
    public AnimationCurve m_StiffnessDistrib;
    public float m_Inert;
    public AnimationCurve m_InertDistrib;
    public float m_Radius;
    public AnimationCurve m_RadiusDistrib;
    public float m_EndLength;
    public Vector3 m_EndOffset;
    public Vector3 m_Gravity;
    public Vector3 m_Force;
    public List<DynamicBoneCollider> m_Colliders;
    public List<Transform> m_Exclusions;
    public FreezeAxis m_FreezeAxis;
    public bool m_DistantDisable;
    public Transform m_ReferenceObject;
    public float m_DistanceToObject;

    private float _weight = 1f;

    /// <summary>How much of the simulated motion is blended in, from 0 to 1.</summary>
    public void SetWeight(float w)
    {
        _weight = w;
    }

    public float GetWeight()
    {
        return _weight;
    }
}

public class DynamicBoneCollider : MonoBehaviour
{
}
