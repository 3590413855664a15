using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Switches the image between its own sprite and m_animSprite every 0.5 s while enabled.
	/// </summary>
	public class AnimateBtn : MonoBehaviour 
	{
		public Sprite m_animSprite;
		
		void OnEnable()
		{
			StartCoroutine(StartAnimateBtn());
		}
		
		IEnumerator StartAnimateBtn()
		{
			var image = GetComponent<Image>();
			// The default sprite is captured each time the object is enabled, so it is read from
			// the image's sprite at that moment.
			Sprite def = image.sprite;
			while(true)
			{
				yield return new WaitForSeconds(0.5f);
				image.sprite = m_animSprite;
				yield return new WaitForSeconds(0.5f);
				image.sprite = def;
			}
		}
	}
}
