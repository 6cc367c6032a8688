using UnityEngine;

// TODO
public class ArenaWaveMobDataInfo
{
}
