using UnityEngine;

// TODO
public class BuffAddedParam
{
}
