/*
 * Logs warnings for renderers under this object that lack a material or, for three specific shader
 * names, lack the expected textures. The check runs each time Unity reports this object's renderer
 * becoming visible to a camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatAndTexChecker : MonoBehaviour {
  static Dictionary <string, int> ky;
	// Use this for initialization
  void Start () {
	
  }
	
  // Update is called once per frame
  void Update () {
	
  }
  
  /// <summary>
  /// Unity calls this only on objects with a Renderer, whenever it becomes visible to any camera,
  /// so the warnings repeat each time the object comes back into view.
  /// </summary>
  void OnBecameVisible()
  {
    MeshRenderer[] renderers = GetComponentsInChildren(typeof(MeshRenderer)) as MeshRenderer[];
    
    foreach( MeshRenderer rd in renderers )
    {
      if( rd.sharedMaterial == null )
      {
        Debug.LogWarning(  "No material name = " + rd.name);
      }
      else
      {
        Texture texture = null;
        Texture texture2nd = null;
        
        string shadername = rd.sharedMaterial.shader.name;
        
        // Only these shader names are checked, and any other shader passes silently.
        // additive_2alpha needs both the _01 and the _02 texture properties.
        switch( shadername )
        {
        case "Mobile/Diffuse":
          texture = rd.sharedMaterial.GetTexture("_MainTex");
          
          if( texture == null )
            Debug.LogWarning(  "Diffuse Texture 1 name = " + rd.name + ", mat = " + rd.sharedMaterial.name);
          break;
        case "Mobile/Particles/Additive":
          texture = rd.sharedMaterial.GetTexture("_MainTex");
          
          if( texture == null )
            Debug.LogWarning(  "Additive Texture 1 name = " + rd.name + ", mat = " + rd.sharedMaterial.name);
          break;
        case "additive_2alpha":
          texture = rd.sharedMaterial.GetTexture("_01");
          
          if( texture == null )
            Debug.LogWarning(  "additive_2alpha Texture 1 name = " + rd.name + ", mat = " + rd.sharedMaterial.name);
          
          texture2nd = rd.sharedMaterial.GetTexture("_02");
          
          if( texture2nd == null )
            Debug.LogWarning(  "additive_2alpha Texture 2 name = " + rd.name + ", mat = " + rd.sharedMaterial.name);
          
          break;
        }
      }
    }
  }
}
