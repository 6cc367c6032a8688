using UnityEngine;

// TODO
public class UIIconSlot : MonoBehaviour
{
}
