/*
 * Runs a language picker. On enable it applies the language stored in settings, or chooses one
 * from the system language when none is stored, and wires this object's button to slide a list
 * panel up from below. Selecting a language tells LocalizedText to use it, shows only the matching
 * content view, and slides the list back down, deactivating the dialog when that slide ends. The
 * close area slides the list down in the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
    public class ButtonSelectLanguage : MonoBehaviour
    {
        public float m_showingTime = 0.77f;

        public LanguageContentView[] m_arLanguages;
        public Transform m_selectDlg;
        public RectTransform m_languagesList;

        public Button m_closeArea;

        private void OnEnable()
        {
            Core.GameSettings.SettingsData data = Core.GameSettings.SettingsDataStorage;
            // A stored value of 0 means no choice has been made yet. Russian, Belarusian and
            // Ukrainian system languages map to RU, and any other language maps to EN.
            if(data.m_language == 0)
            {
                int lang = (int) ELanguage.EN;
                switch(Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                    case SystemLanguage.Belarusian:
                    case SystemLanguage.Ukrainian:
                        lang = (int)ELanguage.RU;
                        break;
                }

                data.m_language = (byte)lang;
            }

            // OnSelectLanguage also runs the hide slide, so the list starts below view and the
            // dialog ends up inactive.
            OnSelectLanguage(data.m_language);

            Button btn = GetComponent<Button>();
            // OnDisable removes this listener again, which keeps a single listener across enable
            // and disable cycles.
            btn.onClick.AddListener(OnShowDlg);

            m_closeArea.onClick.RemoveAllListeners();
            m_closeArea.onClick.AddListener(()=>
                {
                    m_languagesList.DOAnchorPosY(-m_languagesList.rect.height, m_showingTime, false).OnComplete(() => m_selectDlg.gameObject.SetActive(false)).SetEase(Ease.InOutCirc);

                });
        }

        private void OnChangeLanguage()
        {
            foreach (var content in m_arLanguages)
            {
                // Only a view whose name equals the current language stays active; every other
                // view is hidden.
                if (LocalizedText.Language == content.m_eName)
                {
                    content.m_view.gameObject.SetActive(true);
                }
                else
                {
                    content.m_view.gameObject.SetActive(false);
                }
            }
        }

        private void OnDisable()
        {
            Button btn = GetComponent<Button>();
            btn.onClick.RemoveListener(OnShowDlg);
        }

        private void OnShowDlg()
        {
            // The list is placed one full height below its anchor before the dialog is activated,
            // then tweened to 0, so it rises into view instead of popping in.
            m_languagesList.anchoredPosition = new Vector2(0, -m_languagesList.rect.height);
            m_selectDlg.gameObject.SetActive(true);
            m_languagesList.DOAnchorPosY(0, m_showingTime, false).SetEase(Ease.InOutCirc);
        }

        public void OnSelectLanguage(int language)
        {
            LocalizedText.SelectLanguage((ELanguage)language);
            OnChangeLanguage();

            m_languagesList.DOAnchorPosY(-m_languagesList.rect.height, m_showingTime, false).OnComplete(() => m_selectDlg.gameObject.SetActive(false)).SetEase(Ease.InOutCirc);
        }
    }

}
