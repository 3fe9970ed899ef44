// Stand-in for 2D Toolkit's tile map (tk2dTileMap): a plain grid of tile ids per layer that the
// game's map data fills, with the tile/world conversions its callers use. Not 2D Toolkit's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    public tk2dTileMapData data = new tk2dTileMapData();
    /// <summary>Z added per tile row, so rows further up sit further back.</summary>
    public float zOffset;
    public int width { get; private set; }
    public int height { get; private set; }

    int[][] tiles = new int[0][];
    readonly List<TilePrefab> prefabs = new List<TilePrefab>();

    class TilePrefab { public int x, y, layer; public GameObject go; }

    /// <summary>Makes an empty grid (every tile -1) of the given size and layer count.</summary>
    public void Build(int width, int height, int layerCount)
    {
        this.width = width;
        this.height = height;
        tiles = new int[layerCount][];
        data.Layers = new tk2dTileMapLayer[layerCount];
        for (int l = 0; l < layerCount; l++)
        {
            tiles[l] = new int[width * height];
            for (int i = 0; i < tiles[l].Length; i++) tiles[l][i] = -1;
            data.Layers[l] = new tk2dTileMapLayer { name = "Layer" + l };
        }
        prefabs.Clear();
    }

    bool Inside(int x, int y, int layer) { return layer >= 0 && layer < tiles.Length && x >= 0 && y >= 0 && x < width && y < height; }

    /// <summary>The tile id at (x, y) in a layer; -1 for an empty tile or one off the grid.</summary>
    public int GetTile(int x, int y, int layer) { return Inside(x, y, layer) ? tiles[layer][y * width + x] : -1; }
    public void SetTile(int x, int y, int layer, int tile) { if (Inside(x, y, layer)) tiles[layer][y * width + x] = tile; }

    /// <summary>Tile (x, y) is centred on (x * tileSize.x, y * tileSize.y) in the map's space.</summary>
    public bool GetTileFracAtPosition(Vector3 position, out float x, out float y)
    {
        Vector3 local = transform.InverseTransformPoint(position);
        x = local.x / data.tileSize.x + 0.5f;
        y = local.y / data.tileSize.y + 0.5f;
        return x >= 0 && y >= 0 && x < width && y < height;
    }
    /// <summary>A game object placed on a tile (tk2d's tile prefabs).</summary>
    public void AddTilePrefab(int x, int y, int layer, GameObject go)
    {
        prefabs.Add(new TilePrefab { x = x, y = y, layer = layer, go = go });
        go.transform.SetParent(transform, false);
        go.transform.localPosition = new Vector3(x * data.tileSize.x, y * data.tileSize.y, y * zOffset);
    }
    public int GetTilePrefabsListCount() { return prefabs.Count; }
    public void GetTilePrefabsListItem(int index, out int x, out int y, out int layer, out GameObject instance)
    {
        TilePrefab p = prefabs[index];
        x = p.x; y = p.y; layer = p.layer; instance = p.go;
    }
}

[Serializable]
public class tk2dTileMapData
{
    public Vector3 tileSize = new Vector3(1f, 1f, 0f);
    /// <summary>When true each layer sits at -layer.z; otherwise the layers' z distances add up.</summary>
    public bool layersFixedZ;
    public tk2dTileMapLayer[] Layers = new tk2dTileMapLayer[0];
}

[Serializable]
public class tk2dTileMapLayer
{
    public string name;
    /// <summary>Z distance from this layer to the next one.</summary>
    public float z = 0.1f;
}
