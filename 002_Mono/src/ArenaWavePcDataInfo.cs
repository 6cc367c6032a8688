using UnityEngine;

// TODO
public class ArenaWavePcDataInfo
{
}
