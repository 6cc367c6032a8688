/*
 * Keeps the graphics qualities and sound settings in two option objects and copies them to and
 * from PlayerPrefs under fixed keys. Load reads each key with the object's current value as the
 * fallback, so a key never saved leaves that setting unchanged. Save writes all six keys and then
 * flushes PlayerPrefs to disk.
 */
using UnityEngine;

/// <summary>
/// Holds the graphics and sound options and keeps them in PlayerPrefs.
/// </summary>
public class OptionManager
{
	const string c_keyShadow = "Option_ShadowQuality";
	const string c_keyEffect = "Option_EffectQuality";
	const string c_keyTexture = "Option_TextureQuality";
	const string c_keySFX = "Option_SFXVolume";
	const string c_keyBGM = "Option_BGMVolume";
	const string c_keyBGMOn = "Option_BGMOn";

	private GraphicsOption m_graphicsOption = new GraphicsOption();
	private SoundOption m_soundOption = new SoundOption();

	public GraphicsOption GraphicsOption { get { return m_graphicsOption; } }
	public SoundOption SoundOption { get { return m_soundOption; } }

	public void Load()
	{
		// Each quality is stored as its int value. A stored int that matches no Quality member
		// still casts without error.
		m_graphicsOption.ShadowQuality = (GraphicsOption.Quality)PlayerPrefs.GetInt(c_keyShadow, (int)m_graphicsOption.ShadowQuality);
		m_graphicsOption.EffectQuality = (GraphicsOption.Quality)PlayerPrefs.GetInt(c_keyEffect, (int)m_graphicsOption.EffectQuality);
		m_graphicsOption.TextureQuality = (GraphicsOption.Quality)PlayerPrefs.GetInt(c_keyTexture, (int)m_graphicsOption.TextureQuality);
		m_soundOption.SFXVolume = PlayerPrefs.GetFloat(c_keySFX, m_soundOption.SFXVolume);
		m_soundOption.BGMVolume = PlayerPrefs.GetFloat(c_keyBGM, m_soundOption.BGMVolume);
		// The flag is stored as 1 or 0, and any nonzero stored int reads as on.
		m_soundOption.bgmOn = PlayerPrefs.GetInt(c_keyBGMOn, m_soundOption.bgmOn ? 1 : 0) != 0;
	}

	public void Save()
	{
		PlayerPrefs.SetInt(c_keyShadow, (int)m_graphicsOption.ShadowQuality);
		PlayerPrefs.SetInt(c_keyEffect, (int)m_graphicsOption.EffectQuality);
		PlayerPrefs.SetInt(c_keyTexture, (int)m_graphicsOption.TextureQuality);
		PlayerPrefs.SetFloat(c_keySFX, m_soundOption.SFXVolume);
		PlayerPrefs.SetFloat(c_keyBGM, m_soundOption.BGMVolume);
		PlayerPrefs.SetInt(c_keyBGMOn, m_soundOption.bgmOn ? 1 : 0);
		PlayerPrefs.Save();
	}
}
