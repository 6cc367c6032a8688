using UnityEngine;

// TODO
public class AsymmetryJumpTracer : MonoBehaviour
{
}
