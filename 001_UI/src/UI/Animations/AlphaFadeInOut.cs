/*
 * Fades a CanvasGroup between m_minAlpha and m_maxAlpha with DOTween. FadeIn activates the object,
 * kills any running tween and fades up from the minimum, while FadeOut fades down to the minimum
 * and then deactivates the object.
 */
using DG.Tweening;
using UI.Extensions;
using UnityEngine;

namespace UI.Animations
{
    [RequireComponent(typeof(CanvasGroup))]
    public class AlphaFadeInOut : MonoBehaviour, IElementTrasition
    {
        #region Private Fields

        private CanvasGroup m_canvasGroup;

        #endregion

        #region Public Fields

        [Range(0f, 1f)]
        public float m_minAlpha;
        [Range(0f, 1f)]
        public float m_maxAlpha = 1;

        public float m_animationTime = 0.5f;
        public Ease m_easeType = Ease.InOutBack;

        #endregion

        #region Public Methods

        public void FadeIn()
        {
            gameObject.SetActive(true);
            // A fade-out still running would deactivate the object once it completes.
            m_canvasGroup.DOKill();
            m_canvasGroup.alpha = m_minAlpha;
            m_canvasGroup.DOFade(m_maxAlpha, m_animationTime).SetEase(m_easeType);
        }

        public void FadeOut()
        {
            // Deactivation happens only when this fade completes; a FadeIn called before then
            // kills the tween, so the object stays active.
            m_canvasGroup.DOFade(m_minAlpha, m_animationTime).SetEase(m_easeType).OnComplete(() => gameObject.SetActive(false));
        }

        #endregion

        #region Private Methods
        
        void Awake()
        {
            // RequireComponent ensures the CanvasGroup exists here.
            m_canvasGroup = GetComponent<CanvasGroup>();
        }

        #endregion
    }
}
