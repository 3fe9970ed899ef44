/*
 * Subclasses UITable and overrides Sort to do nothing with the list.
 */
using UnityEngine;

public class MyUITable : UITable
{
    protected override void Sort(System.Collections.Generic.List<Transform> list)
    {
    }
}
