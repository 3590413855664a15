/*
 * Attaches the sound manager's click handler to this object's Button at Start; UpdateAddListener
 * attaches it again later, but only if both the button and the manager exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickLight : MonoBehaviour
{
    private Button m_button;

    // Use this for initialization
    void Start()
    {
        m_button = GetComponent<Button>();
        m_button.onClick.AddListener(SoundManager.Instance.OnClick);
    }

    public void UpdateAddListener()
    {
        if (m_button != null && SoundManager.Instance != null)
        {
            m_button.onClick.AddListener(SoundManager.Instance.OnClick);
        }
    }

}
