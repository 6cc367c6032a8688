using UnityEngine;

// TODO
public class ArenaMobTypeDataInfo
{
}
