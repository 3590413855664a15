/*
 * Wraps one Texture2D as a serializable IAsset; GetAsset gives the typed texture and GetObject the
 * same object as a Unity Object.
 */
using System;
using UnityEngine;

namespace TileDraw
{
	[Serializable]
	public class TextureAsset: IAsset
	{
		[SerializeField]
		private Texture2D _texture;

		public TextureAsset(Texture2D texture)
		{
			_texture = texture;
		}

		public Texture2D GetAsset()
		{
			return _texture;
		}

    	public void SetAsset(Texture2D texture)
		{
			_texture = texture;
		}

		public UnityEngine.Object GetObject()
		{
			return _texture;
		}
	}
}
