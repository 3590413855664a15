/*
 * Keeps a serializable list of Entity assets, hands them out as IAsset for the Set base, and skips
 * adding an entity whose GameObject is already listed.
 */
using System.Collections.Generic;
using System.Linq;
using TileDraw;
using UnityEngine;

[System.Serializable]
public class EntitySet: Set
{
	public List<Entity> Assets = new List<Entity>();

	public override List<IAsset> GetAssets()
	{
		return Assets.Cast<IAsset>().ToList();
	}

	public void AddAsset(Entity asset)
	{
		// Duplicates are found by comparing wrapped GameObjects, not the Entity wrappers.
		var exists = Assets.Any(t => t.GetAsset() == asset.GetAsset());
		if (!exists)
		{
			Assets.Add(asset);
		}
	}

	public void RemoveAsset(Entity asset)
	{
		Assets.Remove(asset);
	}
}
