/*
 * Picks one random hint at start and shows it with the background at the same index. Only indexes
 * present in both arrays are used, and at least one of each must exist.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class LobbyHintController : MonoBehaviour
    {
        public Image m_backgroundImage;
        public Text m_hintText;

        public string[] m_hintKeys;
        public Sprite[] m_backgroundImages;

        void Start()
        {
            var count = Mathf.Min(m_backgroundImages.Length, m_hintKeys.Length);
            // The integer Range excludes its upper bound, so the index runs from 0 to count-1.
            var index = UnityEngine.Random.Range(0, count);
            m_backgroundImage.sprite = m_backgroundImages[index];
            m_hintText.text = LocalizedText.GetText(m_hintKeys[index]);
        }
    }
}
