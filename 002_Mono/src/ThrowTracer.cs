using UnityEngine;

// TODO
public class ThrowTracer : MonoBehaviour
{
}
