/*
 * Swaps the tank model at m_spawnPoint, driven by the Animator integer parameter m_state, which
 * holds a States value. ShowTank and HideTank stop any running coroutine first, so only the latest
 * request proceeds, and each acts one frame later.
 */
using System.Collections;
using LevelObjects;
using UI.Extensions;
using UnityEngine;

namespace UI.Arsenal
{
	public class VehicleChanger : MonoBehaviour
	{
		private enum States
		{
			eIDLE = 0,
			eSHOWING,
			eHIDING,
		}

		public Transform m_spawnPoint;
		
		Animator m_animator;
		int m_state;

		private void OnEnable()
		{
			m_state = 0;
			m_animator = GetComponent<Animator>();
		}

		public void ShowTank(int iId)
		{
			StopAllCoroutines();
			StartCoroutine(ChangeTank(iId));
		}

		public void HideTank()
		{
			StopAllCoroutines();
			StartCoroutine(HideTankCor());
		}

		IEnumerator HideTankCor()
		{
			yield return null;
			m_animator.SetInteger("m_state", (int)States.eHIDING);
		}

		IEnumerator ChangeTank(int iId)
		{
			yield return null;

			// The Animator parameter, not the m_state field, decides the path. From idle the new
			// model appears at once; otherwise the hide animation runs, and the model is swapped
			// only after the base layer reaches a state named Idle.
			States currentState = (States)m_animator.GetInteger("m_state");
			switch (currentState )
			{
				case States.eIDLE:
				  m_spawnPoint.ClearContainer();
				  Factory.Instance.InstanceTankView(iId, m_spawnPoint);
				  m_animator.SetInteger("m_state", (int)States.eSHOWING);
				break;
				case States.eSHOWING:
				case States.eHIDING:
					m_animator.SetInteger("m_state", (int)States.eHIDING);
					yield return null;
					while (true)
					{
						AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
						if (info.IsName("Idle"))
						{
							break;
						}
						yield return null;
					}
				  yield return null;
					m_spawnPoint.ClearContainer();
					Factory.Instance.InstanceTankView(iId, m_spawnPoint);
					m_animator.SetInteger("m_state", (int)States.eSHOWING);
					break;
			}
		}
	}
}
