using UnityEngine;

// TODO
public class ParticleEmitterLifeTime : MonoBehaviour
{
}
