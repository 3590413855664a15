/*
 * Slides a rewarded-ads button into view once the server issues a chain token and a rewarded video
 * is ready, and lists the ads chain steps below it. Start parks the button at the zero anchored
 * position. ShowAdsStock then waits for the token and performs the first slide, and that slide's
 * completion starts CheckForVideo. From then on CheckForVideo keeps moving the button between its
 * shown and zero positions as video readiness changes. m_moving is shared by both coroutines and
 * the tween callbacks, so no new slide starts while one is still running.
 */
using MMO.Client.Unity.Operations;
using MMO.Common;
using Allevik;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UI.Extensions;

namespace UI
{
    public class AdsController : MonoBehaviour
    {
        public RectTransform m_adsButton;
        /// <summary>
        /// Shown position of the button, read in Awake before Start moves the button to zero; Awake
        /// runs before Start, and that order is what keeps the designed position.
        /// </summary>
        Vector2 m_startPosition;
        public float m_animationTime = 1.33f;
        /// <summary>
        /// True from the start of a slide until its OnComplete callback; CheckForVideo waits while
        /// it is set.
        /// </summary>
        bool m_moving;
        public Ease m_easeType = Ease.InOutBack;
        public AdsViewButton m_stepPrefab;
        public Transform m_stepsContainer;

        void Awake()
        {
            m_startPosition = new Vector2(m_adsButton.anchoredPosition.x, m_adsButton.anchoredPosition.y);
        }

        void Start()
        {
            m_adsButton.anchoredPosition = Vector2.zero;
            StartCoroutine(ShowAdsStock());
            FillSteps();
        }

        /// <summary>
        /// A button for each step of the ads chain with its reward: the first open to watch, the
        /// others shut; a step whose cooldown ends opens again.
        /// </summary>
        void FillSteps()
        {
            m_stepsContainer.FillContainer(StaticDb.Instance.ads_chain.Values.ToList(), m_stepPrefab, (data, view, i) =>
            {
                view.SetView(data);
                view.OnCooldownFinish = view.Enable;
                if (i == 0)
                    view.Enable();
                else
                    view.Disable(0);
            });
        }

        IEnumerator ShowAdsStock()
        {
            // Получить токен для проверки факта просмотра рекламы
            string token = string.Empty;
            // The request is sent once; its callback only fills the local token, which the loop
            // below polls.
            Cl2Rc_StartRevardedAds.SendRequest(RcClient.Instance.Rc, "chain", (handler, ret) =>
            {
                var h = handler as Cl2Rc_StartRevardedAds.Handler;
                if (h != null)
                {
                    if (h.Response.m_bSuccess)
                    {
                        token = h.Response.m_token;
                    }
                }
            });

            // Пытаемся получить токен
            // Если так и не смогли получить, то выходим
            int adsCountTrying = 10;
            // Counts down from 10 to 0, so at most 11 checks, one 1.1 s wait apart, about 12.1 s
            // in all before giving up.
            while (adsCountTrying >= 0)
            {
                adsCountTrying--;
                yield return new WaitForSeconds(1.1f);
                if (!String.IsNullOrEmpty(token))
                    break;
            }
            if (String.IsNullOrEmpty(token))
                yield break;

            yield return new WaitForSeconds(0.1f);

            // Если токен есть, проверить наличие видео в памяти телефона
            if (Advertisement.isSupported && Advertisement.IsReady("rewardedVideo"))
            {
                // Включить анимацию
                m_moving = true;
                // If no video is ready at this moment the button stays at zero and CheckForVideo
                // is never started.
                m_adsButton.DOAnchorPos(m_startPosition, m_animationTime).SetEase(m_easeType).OnComplete(() =>
                {
                    m_moving = false;
                    StartCoroutine(CheckForVideo());
                });
            }
        }

        IEnumerator CheckForVideo()
        {
            while (true)
            {
                if (m_moving)
                {
                    yield return null;
                    continue;
                }

                bool videoIsReady = Advertisement.isSupported && Advertisement.IsReady("rewardedVideo");
                // Already where the video's state puts it: nothing to slide.
                if (m_adsButton.anchoredPosition == (videoIsReady ? m_startPosition : Vector2.zero))
                {
                    yield return null;
                    continue;
                }

                m_moving = true;
                // Example: a video that stops being ready slides the button back to zero; once one
                // is ready again, the next free frame slides it out to m_startPosition.
                if (videoIsReady)
                {
                    m_adsButton.DOAnchorPos(m_startPosition, m_animationTime).SetEase(m_easeType).OnComplete(() =>
                    {
                        m_moving = false;
                    });
                }
                else
                {
                    m_adsButton.DOAnchorPos(Vector2.zero, m_animationTime).SetEase(m_easeType).OnComplete(() =>
                    {
                        m_moving = false;
                    });
                }
                // Yield a frame after starting a slide; the m_moving check then skips frames until
                // the slide completes.
                yield return null;
            }
        }
    }
}
