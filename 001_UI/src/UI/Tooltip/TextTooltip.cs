/*
 * Tooltip content that writes a given string into its Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Tooltip
{
	public class TextTooltip : MonoBehaviour
	{
		public Text m_text;
		
		public void FillData(string text)
		{
			m_text.text = text;
		}
	}
}
