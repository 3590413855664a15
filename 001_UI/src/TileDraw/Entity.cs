/*
 * Wraps one GameObject as a serializable IAsset; the SerializeField private field lets Unity save
 * it, and GetAsset and GetObject both return it.
 */
using System;
using UnityEngine;

namespace TileDraw
{
	[Serializable]
	public class Entity: IAsset
	{
		[SerializeField]
		private GameObject _gameObject;

		public Entity(GameObject gameObject)
		{
			_gameObject = gameObject;
		}

		public GameObject GetAsset()
		{
			return _gameObject;
		}

		public void SetAsset(GameObject gameObject)
		{
			_gameObject = gameObject;
		}

		public UnityEngine.Object GetObject()
		{
			return _gameObject;
		}
	}
}
