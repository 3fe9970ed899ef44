/*
 * Merges two icon-name lists into a new list in first-seen order, skipping null or empty names and
 * repeats. For example, [a, b] and [b, "", c] give [a, b, c].
 */
using System.Collections.Generic;
using UnityEngine;

public static class IconListHelper
{
    /// <summary>
    /// Neither argument may be null, because Count is read on both; the inputs are left unchanged.
    /// </summary>
    public static List<string> Combine(List<string> x, List<string> y)
    {
        List<string> newList = new List<string>();
        int i = 0, n = x.Count;
        while (i < n)
        {
            string icon = x[i];
            if (!string.IsNullOrEmpty(icon) && !newList.Contains(icon))
                newList.Add(icon);
            i++;
        }
        int j = 0, m = y.Count;
        while (j < m)
        {
            string icon = y[j];
            if (!string.IsNullOrEmpty(icon) && !newList.Contains(icon))
                newList.Add(icon);
            j++;
        }
        return newList;
    }
}
