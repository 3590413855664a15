/*
 * Tracks whether the pointer is currently over this UI element: entering sets the flag, leaving
 * clears it, and Touchable exposes it read-only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI
{
	public class TouchablePanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler  {

		bool m_touchable = false;

		public bool Touchable
		{
			get { return m_touchable; }
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			m_touchable = true;
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			m_touchable = false;
		}

	}
}
