using UnityEngine;

// TODO
public class PathCalculationHandle
{
}
