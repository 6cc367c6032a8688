/*
 * A base for camera image effects that lazily builds a hidden material from shader and destroys it
 * on disable, so the next access recreates it.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
	{
	public Shader shader;
	
	private Material m_Material;
	
	protected virtual void Start()
		{
		shader.maximumLOD = 200;
		}
	
	protected Material material
		{
		get
			{
			if(m_Material == null)
				{
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;				
				}
			
			return m_Material;
			}
		}
	
	protected virtual void OnDisable()
		{
		if(m_Material)
			{
			DestroyImmediate(m_Material);
			m_Material = null;
			}
		}
	}
