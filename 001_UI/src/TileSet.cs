/*
 * Keeps a serializable list of texture assets, hands them out as IAsset for the Set base, and
 * skips adding a wrapper whose texture is already listed.
 */
using System.Collections.Generic;
using System.Linq;
using TileDraw;
using UnityEngine;

[System.Serializable]
public class TileSet: Set
{
	public List<TextureAsset> Assets = new List<TextureAsset>();

	public override List<IAsset> GetAssets()
	{
		return Assets.Cast<IAsset>().ToList();
	}

	public void AddAsset(TextureAsset asset)
	{
		var exists = Assets.Any(t => t.GetAsset() == asset.GetAsset());
		if (!exists)
		{
			Assets.Add(asset);
		}
	}

	public void RemoveAsset(TextureAsset asset)
	{
		// Remove matches the wrapper object itself, not its texture.
		Assets.Remove(asset);
	}
}
