/*
 * Picks one texture path at random on start, loads it and shows it on the attached GUITexture.
 */
using UnityEngine;

public class LoadingBackSelector : MonoBehaviour 
{
	[SerializeField] private string[] m_loadingTexturePath;
	
	private void Start () 
	{
		int searchIndex = Random.Range(0, m_loadingTexturePath.Length);
		
		Texture currentTexture = FileSystemUtil.Load(m_loadingTexturePath[searchIndex]) as Texture;
		guiTexture.texture = currentTexture;
	}
	
	private void Update () 
	{
	
	}
}
