using System;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// Persistent data for a single layer
    /// </summary>
    [Serializable]
    public class LayerInfo {
        /// <summary>
        /// Name of the layer
        /// </summary>
        public string name;

        /// <summary>
        /// Saved hash of the name. Used to track renames.
        /// </summary>
        public int hash;

        /// <summary>
        /// Z distance from this layer to the next layer
        /// Only used when layersFixedZ is false
        /// </summary>
        public float z = 0.1f;

        /// <summary>
        /// Do tiles specify tk2dTileMap colors
        /// </summary>
        public bool useColor;

        /// <summary>
        /// Should this layer be included when generating collider meshes
        /// </summary>
        public bool generateCollider;

        /// <summary>
        /// Unity Layer
        /// </summary>
        public int unityLayer;

        /// <summary>
        /// Unity Sorting Layer Name
        /// When this is set, it overrides unityLayer
        /// </summary>
        public string sortingLayerName = String.Empty;

        /// <summary>
        /// Sorting order per layer
        /// </summary>
        public int sortingOrder;

        /// <summary>
        /// Skips mesh generation. This means no mesh will be drawn for this layer.
        /// Used in overhead view type games where walls are in the same layer as floors.
        /// </summary>
        public bool skipMeshGeneration;
        
        public LayerInfo()
        {
            unityLayer = 0;
            useColor = true;
            generateCollider = true;
            skipMeshGeneration = false;
        }

        public PhysicMaterial physicMaterial;
		public PhysicsMaterial2D physicsMaterial2D;

    }

    /// <summary>
    /// Per tile data that is expensive to persist in a single array.
    /// Create on demand.
    /// </summary>
    [Serializable]
    public class TileInfo {
        /// <summary>
        /// General purpose int and float parameters
        /// </summary>
        public int intVal;
        public float floatVal;

		/// <summary>
        /// General purpose string
        /// </summary>
        public string stringVal = String.Empty;

        /// <summary>
        /// Opt out of prefab offets
        /// Useful when the prefab doesn't look centered or aligned to grid for some reason
        /// </summary>
        public bool enablePrefabOffset;
    }
}

public static class tk2dTileMapExtend {
	/// <summary>
	/// Overwrites each local point in place with its world position.
	/// </summary>
	public static void TransformPoints(this tk2dTileMap map,Vector3[] arr){
		for(int i = 0, count = arr.Length; i < count; i++){
			arr[i] = map.transform.TransformPoint(arr[i]);
		}
	}
	public static bool GetTileAtPosition2(this tk2dTileMap map,Vector3 position,out int x,out int y){
		float fracX,fracY;
		var found = map.GetTileFracAtPosition(position,out fracX,out fracY);
		// FloorToInt rather than a cast keeps negative fractions such as -0.5 on tile -1 instead
		// of 0. x and y are set even when the call returns false.
		x = Mathf.FloorToInt(fracX);
		y = Mathf.FloorToInt(fracY);
		return found;
	}
	/// <summary>
	/// Returns four world-space corners, ordered left-top, right-top, right-bottom, left-bottom, of
	/// a tile centred on (size*x, size*y). With size 1, x=2 and y=3, the local corners span
	/// 1.5..2.5 in x and 2.5..3.5 in y. Only tileSize.x is used, so tiles are treated as square.
	/// </summary>
	public static Vector3[] GetTileBound(this tk2dTileMap map,int x,int y,int layer,float size = -1){

		var corners = new Vector3[4];
		if(size<=0){
			size = map.data.tileSize.x; 
		}
		var half = size * 0.5f;
	    var lt = new Vector3(size * x - half, size * y + half, 0);
	    var rb = new Vector3(size * x + half, size * (y - 1) + half, 0);
		var layers = map.data.Layers;
		float z = 0;
		// A layer index outside the layer array gives a z of 0 rather than throwing.
		if(layer<0 || layer>=layers.Length){
			z = 0;
		}
		else if(map.data.layersFixedZ){
			z = -layers[layer].z;
		}else{
			z = 0;
			for(var i = 1;i <= layer;i++){
				z -= layers[i - 1].z;
			}
		}
		corners[0] = new Vector3(lt.x,lt.y,z);
		corners[1] = new Vector3(rb.x,lt.y,z);
		corners[2] = new Vector3(rb.x,rb.y,z);
		corners[3] = new Vector3(lt.x,rb.y,z);
		map.TransformPoints(corners);
		return corners;
	}
	public static Vector3 GetTilePosition(this tk2dTileMap map,int x,int y,int layer){
		// The -10 per layer is added after the transform, so it is in world units and is not
		// scaled or rotated by the map.
		return map.transform.localToWorldMatrix.MultiplyPoint(new Vector3(x*map.data.tileSize.x,y*map.data.tileSize.y,y*map.zOffset)) + new Vector3(0,0,-10f*layer);
	}
    public static Vector3 GetTilePosition(this tk2dTileMap map, int x, int y, int layer,float xyOffset)
    {
        // xyOffset is in tiles: 0.5 with a tile size of 1 moves the point 0.5 units on each axis.
        return map.transform.localToWorldMatrix.MultiplyPoint(new Vector3((x + xyOffset) * map.data.tileSize.x, (y + xyOffset) * map.data.tileSize.y, y * map.zOffset)) + new Vector3(0, 0, -10f * layer);
    }
    /// <summary>
    /// Linear scan that returns the first match, or null when no prefab sits on that tile and
    /// layer.
    /// </summary>
    public static GameObject GetTilePrefabInstance(this tk2dTileMap map,int x,int y,int layer){
		int xx,yy,ll;
		GameObject go;
		for(int i = 0,count = map.GetTilePrefabsListCount(); i < count;i++){
			map.GetTilePrefabsListItem(i,out xx,out yy,out ll,out go);
			if(xx==x && yy == y && ll == layer){
				return go;
			}
		}
		return null;
	}
}
