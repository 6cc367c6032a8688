/*
 * Outside the editor, Awake shifts this object 1000 units upward.
 */
using UnityEngine;

public class HideThisUI : MonoBehaviour {
  void Awake() {
    if( Application.isEditor == false )
      transform.Translate(Vector3.up * 1000.0f);
  }
}
