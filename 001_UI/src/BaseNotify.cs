/*
 * Shows a warning text once a base flag's health ratio drops to m_alertValue or below. Awake makes
 * the text transparent, and Start polls each frame until a DestroyBase exists. WaitForBaseDamage
 * then waits for the local player, watches the blue flag for Team2 and the red one otherwise, and
 * polls every 0.2 seconds before fading in, flashing and fading out.
 */
using System.Collections;
using Core;
using DG.Tweening;
using MMO.Client.Unity;
using Rules;
using SharedTypes;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Time = UnityEngine.Time;

public class BaseNotify : MonoBehaviour
{
	private Text m_text;
	private DestroyBase m_destroyBase;
	
	public float m_timeToShow = 1.5f;
	public float m_periodFlash = 0.5f;
	public int m_flashTimes = 4;
	public float m_alertValue = 0.5f;

	private bool m_firstTeam = true;

	void Awake()
	{
		m_text = GetComponent<Text>();
		m_text.SetAlpha(0);
	}

	IEnumerator Start()
	{
	  while (m_destroyBase == null)
	  {
	    m_destroyBase = FindObjectOfType<DestroyBase>();
	    yield return null;
	  }

	  StartCoroutine(WaitForBaseDamage());

	}
	IEnumerator WaitForBaseDamage()
	{
	  yield return null;
		
		while (Game.Instance.Rules.LocalPlayer == null)
		{
			yield return null;
		}

	  if (Game.Instance.Rules.LocalPlayer.Item.Team == (int)ETeam.Team2)
	  {
	    m_firstTeam = false;
	  }
		yield return null;

		// HpBase is a 0 to 1 ratio: 400 of 1000 hp gives 0.4, which is not above the default 0.5,
		// so the alert starts. With no DestroyBase it returns 0, which also starts it.
		while (HpBase() > m_alertValue)
		{
			yield return new WaitForSeconds(0.2f);
		}

	  m_text.DOFade(1, m_timeToShow)
			.SetEase(Ease.InBack)
			.OnComplete(() =>
			{
				// With the default four yoyo loops the alpha goes from 1 to 0 and back twice and
				// ends visible, so the last tween is what fades it out.
				m_text.DOFade(0, m_periodFlash)
					.SetLoops(m_flashTimes, LoopType.Yoyo)
					.SetEase(Ease.InOutCubic)
					.OnComplete(() =>
					{
						m_text.DOFade(0, m_periodFlash).SetEase(Ease.OutCubic);
					});
			});
	
	}

	float HpBase()
	{
		if (m_destroyBase == null)
			return 0;
		if (m_firstTeam)
		{
			return (float)m_destroyBase.m_redFlag.hp / (float)m_destroyBase.m_redFlag.hpMax;
		}
		else
		{
			return (float)m_destroyBase.m_blueFlag.hp / (float)m_destroyBase.m_blueFlag.hpMax;
		}
	}
}
