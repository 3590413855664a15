/*
 * Keeps a UI label over a world object. Each frame, Update projects the Anchore transform through
 * the main camera and moves this object to that screen point, hiding the content while the point
 * is behind the camera. The IsEnemy setter toggles between the hp bar and the friend text and
 * colours the name. Hide keeps the content off for good.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ObjectLable : MonoBehaviour
    {
        public Transform             Anchore { get; set; }

        public bool                  IsEnemy
        {
            get { return m_bIsEnemy;}

            set
            {
                m_hp.gameObject.SetActive(value);
                m_friend.gameObject.SetActive(!value);

                // Name color
                if (value)
                {
                    m_name.color = Color.red;
                }
                else
                {
                    m_name.color = Color.white;
                }

                m_bIsEnemy = value;
            }
        }

        public Text                 m_name              = null;

        public Transform            m_content           = null;

        public Image                m_hpProgress        = null;

        public Image                m_hp                = null;

        public Text                 m_friend            = null;

        /// <summary>
        /// Set by Hide and never cleared in this class, so Update stops showing the content again.
        /// </summary>
        private bool                m_invisible         = false;

        private bool                m_bIsEnemy          = true;

        public void Hide()
        {
            m_content.gameObject.SetActive(false);
            m_invisible = true;
        }

        public void SetHpProgress(float fProgress)
        {
            m_hpProgress.fillAmount = fProgress;
        }

        void Start()
        {
            // Applies the default enemy state here, because the setter has not run while the field
            // keeps its initial value of true.
            m_hp.gameObject.SetActive(m_bIsEnemy);
            m_friend.gameObject.SetActive(!m_bIsEnemy);
        }

        void Update()    
        {
            // A destroyed anchor also compares equal to null in Unity, so the label removes itself
            // once its target is gone.
            if (Anchore == null)
            {
                EntryPoint.AppEntry.DestroyGameObject(this.gameObject, 0);
                return;
            }
            Vector3 screen_pos = Camera.main.WorldToScreenPoint(Anchore.position);
            // A positive z means the point lies in front of the camera; otherwise the label is
            // hidden instead of moved.
            if (screen_pos.z > 0)
            {
                if (!m_invisible)
                {
                    m_content.gameObject.SetActive(true);
                }

                this.transform.position = screen_pos;
            }
            else
            {
                m_content.gameObject.SetActive(false);
            }
        }
    }

}
