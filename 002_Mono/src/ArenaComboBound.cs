using UnityEngine;

// TODO
public class ArenaComboBound
{
}
