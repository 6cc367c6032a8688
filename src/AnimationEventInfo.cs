/*
 * Holds a frame number and an action type as a serializable record.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationEventInfo
{
	public int nFrame;
	public int nActionType;
}
