/*
 * Adds nothing to PickInputHandler, so mission input is handled exactly like pick input.
 */
using UnityEngine;

public class MissionInputHandler : PickInputHandler
{		
}
