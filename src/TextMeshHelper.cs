/*
 * At Start, applies TextColor from the inspector to the material of the TextMesh's renderer.
 */
using UnityEngine;

public class TextMeshHelper : MonoBehaviour
{
	private TextMesh textmesh;
	public Color TextColor;
	
	void Awake()
	{
		textmesh = GetComponent<TextMesh>();
	}
	
	void Start()
	{
		textmesh.renderer.material.color = TextColor;	
	}

}
