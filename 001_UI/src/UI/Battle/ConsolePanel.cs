/*
 * Toggles a hidden console panel with the backquote key and focuses its input when it opens. While
 * the panel is open, Return appends the input text as a white message line and clears the field.
 */
using UnityEngine;
using UnityEngine.UI;
using UI.Extensions;

namespace UI.Battle
{
	public class ConsolePanel : MonoBehaviour
	{

		public Transform m_console;

		public InputField m_input;
		public Transform m_messages;
		public Text m_messagePrefab;

		private void Awake()
		{
			m_console.gameObject.SetActive( false );
		}

		void Update()
		{
			
			if(Input.GetKeyDown(KeyCode.BackQuote ))
			{
				bool bActivate = !m_console.gameObject.activeSelf;
				m_console.gameObject.SetActive( bActivate );
				if(bActivate)
				{
					m_input.Select();
					m_input.ActivateInputField();
				}
			}

			if(!m_console.gameObject.activeSelf)
			{
				return;
			}

			if(Input.GetKeyDown(KeyCode.Return))
			{
				m_messages.AddToContainer( m_messagePrefab, text => 
				                          {
					text.text = m_input.text;
					text.color = Color.white;
				});
				m_input.text = string.Empty;
			}
		}
	}
}
