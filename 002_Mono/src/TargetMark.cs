using UnityEngine;

// TODO
public class TargetMark : MonoBehaviour
{
}
