/*
 * Serializable class that holds one array of integer indexes.
 */
using UnityEngine;

[ System.Serializable ]
public class ArrayIndexes
{
    public int[] indexes;
}
