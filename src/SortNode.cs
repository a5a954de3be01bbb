/*
 * Pairs a float key with an integer index for sorting.
 */
using UnityEngine;

public class SortNode
{
    
    public float value;
    public int index;

    public SortNode(float v, int i)
    {
        value = v;
        index = i;
    }

    public float getValue()
    {
        return value;
    }
}
