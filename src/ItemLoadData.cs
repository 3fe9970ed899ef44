/*
 * Serializable placement of an item: its id, map and area, x/y position, a data string and a load
 * state.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemLoadData
{
    public int hashId;

    public MapAreaType mapType;

    public GameAreaType areaType;

    public int x;

    public int y;

    public string data;

    public LoadState loadState;
}
