using UnityEngine;

// TODO
public class ArenaTrapData
{
}
