using UnityEngine;

// TODO
public class Bomb : MonoBehaviour
{
}
