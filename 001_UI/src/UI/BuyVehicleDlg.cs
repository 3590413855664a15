/*
 * Runs a pick-a-box vehicle purchase as a state machine shared by a coroutine, a server callback
 * and button handlers. OnStartBuy sends the purchase and starts the shuffle. MixAnimation shuffles
 * for at least two seconds, then checks each frame until the callback sets MIXED_SUCCESS before it
 * allows a pick. OnSelect reveals the vehicle under the chosen box, and OnEnable resets everything
 * for another round.
 */
using UnityEngine;
using System.Collections;
using LevelObjects;
using MMO.Common.Operations;
using MMO.Common;
using MMO.Client.Unity.Operations;
using Allevik;
using UI;
using UnityEngine.UI;
using LitJson;
using MMO.Client.Unity.Allevik;

namespace UI
{
	public class BuyVehicleDlg : MonoBehaviour
	{
		public enum EState
		{
			START,
			MIXED,
			MIXED_SUCCESS,
			WAIT_SELECT,
			SELECTED,
		}

		public SelectCharacterScreen m_root;
		public Button m_buyBtn;
		public Transform m_playBtn;
		public Animator m_boxAnimator;
		public Transform[] m_pivots;
		public Transform[] m_thimble;

		public Transform m_selectionEffect;
		/// <summary>
		/// Moves through START, MIXED, MIXED_SUCCESS, WAIT_SELECT and SELECTED. Only WAIT_SELECT
		/// accepts a box click.
		/// </summary>
		EState m_state;
		TankView m_view;
		int m_vehicleId;
		Transform m_effect;
		Coroutine m_mixRoutine;
		

		public void OnStartBuy()
		{
			m_buyBtn.gameObject.SetActive(false);

			m_playBtn.gameObject.SetActive(false);
			m_state = EState.MIXED;
			RcClient.Instance.Rc.TryBuyVehicle(-1, string.Empty, string.Empty, string.Empty, OpBuyVehicleResult);
			m_boxAnimator.SetTrigger("mix");
			// A shuffle left waiting by a failed purchase stops, so it cannot end this one early.
			if (m_mixRoutine != null)
				StopCoroutine(m_mixRoutine);
			m_mixRoutine = StartCoroutine(MixAnimation());
		}

		public void OnSelect(int iId)
		{
			// Ignores clicks during the shuffle and after a box has already been chosen.
			if (m_state != EState.WAIT_SELECT)
				return;
			m_state = EState.SELECTED;
			m_boxAnimator.SetInteger("select", iId);
			StartCoroutine(AnimateSelection(iId));
		}

		IEnumerator AnimateSelection(int iId)
		{
			// Box ids are 1-based: id 2 uses m_thimble[1] and m_pivots[1]. Both arrays need one
			// entry per box, in the same order.
			Transform thimble = m_thimble[iId - 1];
			if (m_selectionEffect != null)
			{
				m_effect = Instantiate(m_selectionEffect, thimble.position, thimble.rotation);
				m_effect.localScale = new Vector3(6.0f, 6.0f, 6.0f);
				m_effect.parent = transform;
				// The effect is removed after 40 seconds or by the next OnEnable, whichever comes
				// first.
				EntryPoint.AppEntry.DestroyGameObject(m_effect.gameObject, 40.0f);
			}
			yield return new WaitForSeconds(0.1f);

			Transform parent = m_pivots[iId - 1];

			m_view = Factory.Instance.InstanceTankView(m_vehicleId, parent);
			m_view.transform.localScale = Vector3.one;
			m_view.EnableParticles(false);

			yield return new WaitForSeconds(1.0f);
			m_playBtn.gameObject.SetActive(true);
		}

		IEnumerator MixAnimation()
		{
			yield return new WaitForSeconds(2.0f);
			while (true)
			{
				yield return null;
				if (m_state == EState.MIXED_SUCCESS)
				{
					m_boxAnimator.SetTrigger("idle");
					yield return null;
					m_state = EState.WAIT_SELECT;
					break;
				}
			}
		}

		public void OpBuyVehicleResult(IOperationHandler handler, EOpRet retCode)
		{
			// This is set before the success check. On failure, OnEnable puts the state back to
			// START, so the waiting shuffle never opens selection and the buy button shows again.
			m_state = EState.MIXED_SUCCESS;
			MMO.Client.Unity.Operations.TryBuyVehicle.Handler h = handler as MMO.Client.Unity.Operations.TryBuyVehicle.Handler;
			if (h.Response.m_bSuccess)
			{
				m_vehicleId = h.Response.m_iVehicleId;
				m_root.SelectedVehicle = m_vehicleId;
			}
			else
			{
				OnEnable();
			}
		}

		void OnEnable()
		{
			m_state = EState.START;
			m_boxAnimator.ResetTrigger("idle");
			m_boxAnimator.ResetTrigger("mix");
			m_boxAnimator.SetTrigger("idle");
			m_boxAnimator.SetInteger("select", 0);
			m_playBtn.gameObject.SetActive(false);
			m_buyBtn.gameObject.SetActive(true);
			if (m_effect != null)
			{
				EntryPoint.AppEntry.DestroyGameObject(m_effect.gameObject, 0.0f);
			}
			m_effect = null;
			if (m_view != null)
			{
				EntryPoint.AppEntry.DestroyGameObject(m_view.gameObject, 0.0f);
			}
			m_view = null;
		}

		void Update()
		{
			if (m_view != null)
			{
				// Spins the revealed vehicle at 40 degrees per second, independent of frame rate.
				m_view.transform.localRotation *= Quaternion.Euler(0.0f, 40.0f * Time.deltaTime, 0.0f);
			}
		}
	}
}
