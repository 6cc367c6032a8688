/*
 * Subclasses AnimationEventConnector without adding or overriding anything.
 */
using UnityEngine;

public class PcAnimationEventConnector : AnimationEventConnector
{
}
