using UnityEngine;

// TODO
public class PointMark : MonoBehaviour
{
}
