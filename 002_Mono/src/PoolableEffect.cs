using UnityEngine;

// TODO
public class PoolableEffect : MonoBehaviour
{
}
