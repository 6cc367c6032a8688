using UnityEngine;

// TODO
public class UIIcon : MonoBehaviour
{
}
