/*
 * Serializable record of a henchman's key, map and game area, x/y position and facing direction.
 */
using System;
using UnityEngine;

[Serializable]
public class HenchmanLoadData
{
    public string key;

    public MapAreaType mapArea;

    public GameAreaType gameArea;

    public int x;

    public int y;

    public RoleDir dir;
}
