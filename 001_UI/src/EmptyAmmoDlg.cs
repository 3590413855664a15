/*
 * Fades a CanvasGroup in over half a second each time the object is enabled. About three seconds
 * later by the system clock, it fades out and deactivates the object once that fade completes.
 */
using System;
using UI;
using UnityEngine;
using DG.Tweening;

public class EmptyAmmoDlg : MonoBehaviour
{
    DateTime m_deactivateTime;
    bool m_update = false;

    CanvasGroup m_canvasgroup;

    void Awake()
    {
        m_canvasgroup = GetComponent<CanvasGroup>();
    }

    void OnEnable()
    {
        m_canvasgroup.alpha = 0;
        m_canvasgroup.DOFade(1, 0.5f);
        m_deactivateTime = DateTime.Now.AddSeconds(3);
        m_update = true;
    }

    void Disable()
    {
        // Cleared before the fade-out starts so that Update does not call Disable again on every
        // frame of the half-second fade.
        m_update = false;

        m_canvasgroup.DOFade(0, 0.5f).OnComplete(() => {
            transform.gameObject.SetActive(false);
        });
    }

    void Update()
    {
        if (!m_update) return;

        if (m_deactivateTime <= DateTime.Now)
        {
            Disable();
        }
    }
}
