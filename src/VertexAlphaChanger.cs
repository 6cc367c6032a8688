using UnityEngine;

// Gives the texts and meshes under it the alpha an animation sets on this component.
public class VertexAlphaChanger : MonoBehaviour
{
	public float alpha = 1.0f;

	void LateUpdate()
	{
		foreach (SpriteText text in GetComponentsInChildren<SpriteText>())
		{
			Color c = text.Color;
			c.a = alpha;
			text.Color = c;
		}
		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
		{
			Mesh mesh = filter.mesh;
			if (mesh == null || mesh.colors == null)
				continue;
			Color[] colors = mesh.colors;
			for (int i = 0; i < colors.Length; ++i)
				colors[i].a = alpha;
			mesh.colors = colors;
		}
	}
}
