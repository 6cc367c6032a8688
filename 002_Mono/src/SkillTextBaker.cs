using UnityEngine;

/// <summary>
/// Invoked with the baked text result.
/// </summary>
public delegate void SkillTextBakerCallback(SkillTextBaker.Result result);
