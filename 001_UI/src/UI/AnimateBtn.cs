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
		private Sprite m_defSprite;
		
		void Awake()
		{
			m_defSprite = GetComponent<Image>().sprite;
		}
		
		void OnEnable()
		{
			StartCoroutine(StartAnimateBtn());
		}
		
		IEnumerator StartAnimateBtn()
		{
			var image = GetComponent<Image>();
			// The default sprite is captured once in Awake, so an object disabled while the
			// animation sprite shows still returns to its own sprite.
			Sprite def = m_defSprite;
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
