using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tints every material that uses one shader and remembers the colours so they can be restored.
/// </summary>
public class ColorEffect
{
	List<Material> m_materials = new List<Material>();
	List<Color> m_originColors = new List<Color>();

	// This color seemed to emphasize the deepen color.
	Color m_releaseColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);

	public void Initialize(Transform root, string colorPropName, Color color)
	{
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
		Color originColor = Color.black;
		
		// Caching Material and set new color
		for( int i = 0; i < renderers.Length; i++ )
		{
			// Only materials with this shader are changed; all other renderers keep their colour.
			if( renderers[i].material.shader.name != "AMO/Character/D-Light Specular" )
				continue ;
			
			m_materials.Add(renderers[i].material);
			
	      		// One time release color and caching origin color.
			renderers[i].material.SetColor(colorPropName, m_releaseColor);
			originColor = renderers[i].material.GetColor(colorPropName);
			m_originColors.Add(originColor);
			
			// Set color what user wants.
			renderers[i].material.SetColor(colorPropName, color);
		}
	}
	
	/// <summary>
	/// Indexes line up with m_originColors because both lists are appended together.
	/// </summary>
	public void ReleaseColor(string colorPropName)
	{
		for( int i = 0; i < m_materials.Count; i++ )
		{
			m_materials[i].SetColor(colorPropName, m_originColors[i]);
		}
	}
}
