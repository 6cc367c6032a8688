/*
 * Declares the end callback type, which receives a single float destposition.
 */
using UnityEngine;

public delegate void ScenemaControllEndCB(float destposition);
