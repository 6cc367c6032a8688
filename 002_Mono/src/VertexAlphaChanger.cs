using UnityEngine;

// TODO
public class VertexAlphaChanger : MonoBehaviour
{
}
