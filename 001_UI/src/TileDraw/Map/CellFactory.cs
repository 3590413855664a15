/*
 * Builds one map cell: a GameObject named after its grid index, with a plane mesh, renderer,
 * collider and Cell component, parented to the map and placed on the grid. It then gives the cell
 * a fully transparent texture and a material using the map's default shader. Last, MapEditing
 * updates the new cell from its neighbours and applies the change.
 */
using UnityEngine;

namespace TileDraw.Map 
{
	public static class CellFactory  
	{
		static public Cell Create(Vector2 index, MapManager map) 
		{
			string cellName = "(" + index.x + "," + index.y + ")";
			
			// create the actual gameObject
			GameObject cellGO = new GameObject(cellName);
			
			// add the appropriate components
			var filter = cellGO.AddComponent<MeshFilter>();
			filter.mesh = CreatePlane.Create(cellName, map.SizeOfCell, map.SizeOfCell, map.NumberOfTiles,
													   map.NumberOfTiles, CreatePlane.Orientation.Horizontal,
													   CreatePlane.AnchorPoint.Center);
			cellGO.AddComponent<MeshRenderer>();
			cellGO.AddComponent<MeshCollider>();
			
			Cell cell = cellGO.AddComponent<Cell>();
			cell.GenerateTiles(map.NumberOfTiles);
			
			// parent it to the map
			cellGO.transform.parent = map.transform;
			
			// position the cell within the grid
			Vector2 position = index;
			// The index is scaled by cell size, then shifted by half a tile. E.g. index (2,3),
			// SizeOfCell 10 and HalfTileSize 0.5 give x 19.5, z 29.5; grid y becomes world z, and
			// height follows the map.
			position *= map.SizeOfCell;
			position.x -= map.HalfTileSize;
			position.y -= map.HalfTileSize;
			cellGO.transform.position = new Vector3(position.x, map.transform.position.y, position.y);

			cellGO.layer = LayerMask.NameToLayer("LevelTerrain");
			
			// create texture and colors
			Texture2D tex = new Texture2D(map.TileResolution*map.NumberOfTiles, map.TileResolution*map.NumberOfTiles);
			string texName = "TEX"+cellName;
			tex.name = texName;
			// One entry per pixel, row-major as y*width+x, with width TileResolution*NumberOfTiles
			// (e.g. 16*4 = 64, so 4096 entries).
			Color[] colors = new Color[map.TileResolution*map.NumberOfTiles*map.TileResolution*map.NumberOfTiles];
			
			Color color = new Color(0,0,0,0);
			
			for (int y = 0; y < map.TileResolution*map.NumberOfTiles; y++) 
			{
				for (int x = 0; x < map.TileResolution*map.NumberOfTiles; x++) 
				{
					colors[y*map.TileResolution*map.NumberOfTiles+x] = color;
				}
			}
			
			// now set it
			tex.SetPixels(colors);
			tex.wrapMode = TextureWrapMode.Clamp;
			
			tex.Apply();
			
			
			// find the shader for this cell
			var shader = Shader.Find(map.DefaultShader);
			// Falls back to the built-in Diffuse shader when the map's shader name is not found.
			if (shader == null) {
				shader = Shader.Find("Diffuse");
			}
			
			// create the cells material and assign
			var mat = new Material(shader);
			var matName = "MAT"+cellName;
			mat.name = matName;
			mat.mainTexture = tex;
			
			cellGO.GetComponent<Renderer>().sharedMaterial = mat;
			
			// find neighbours and texture
			MapEditing me = new MapEditing(map);
			// Done last, once the cell has its tiles, texture and material.
			me.UpdateCellFromNeighbours(cell);
			me.Apply();
			
			return cell;
		}
	}
}
