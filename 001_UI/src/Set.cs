/*
 * Abstract ScriptableObject base whose subclasses return their stored assets as IAsset lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class Set: ScriptableObject
{
	public abstract List<TileDraw.IAsset> GetAssets();
}
