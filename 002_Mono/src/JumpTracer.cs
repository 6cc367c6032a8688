using UnityEngine;

// TODO
public class JumpTracer : MonoBehaviour
{
}
