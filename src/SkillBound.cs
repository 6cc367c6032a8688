/*
 * Empty subclass of BoundCheck that adds nothing; RangeBound derives from it.
 */
using UnityEngine;

public class SkillBound : BoundCheck
{

}
