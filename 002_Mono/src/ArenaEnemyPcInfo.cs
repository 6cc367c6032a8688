using UnityEngine;

// TODO
public class ArenaEnemyPcInfo
{
}
