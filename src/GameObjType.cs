/*
 * Declares object kinds: None is 0 and Char is 1.
 */
using System;
using UnityEngine;

public enum GameObjType
{
	None,
	Char,	
}
