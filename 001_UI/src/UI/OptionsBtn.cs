/*
 * Opens a new copy of the options dialog prefab each time the Button on this object is clicked; no
 * earlier copy is reused.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(ButtonContentAnimator))]
    public class OptionsBtn : MonoBehaviour 
    {
        public OptionsDlg       m_options           = null;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnPress);
        }

        void OnPress()
        {
            Instantiate(m_options);
        }
    }

}
