/*
 * Touch-driven orbit camera around _target: a one-finger drag changes yaw and pitch, a two-finger
 * pinch changes the distance, and each change restarts a Rotate coroutine that snaps the transform
 * onto the new orbit one frame later. LateUpdate counts idle time, and once it reaches
 * m_waitingTimeToReturn, ReturnCamera eases the camera back to the pose captured in Awake over
 * m_timeToReturn seconds. The m_rotating and m_returning flags coordinate the two coroutines: a
 * new rotation stops both, and the return loop quits when it sees a rotation. _x, _y and
 * _distanceVector are re-read from the transform during a return, so input continues from wherever
 * the camera is.
 */
using System;
using System.Collections;
using Assets.Scripts.UI;
using UnityEngine;

namespace UI
{
	public class OrbitController : MonoBehaviour
	{
		public float _distance = 20.0f;
		public float _zoomStep = 1.0f;

		public float _xSpeed = 1.0f;
		public float _ySpeed = 1.0f;

		public Transform _target = null;
		private float _x = 0.0f;
		private float _y = 0.0f;
		
		private Vector3 _distanceVector = Vector3.zero;

		public TouchablePanel m_touchablePanel;

		/// <summary>
		/// x and y are the minimum and maximum pitch in degrees allowed while dragging.
		/// </summary>
		public Vector2 m_rotateYContains = Vector2.zero;
		/// <summary>
		/// x and y are the minimum and maximum orbit distance allowed by pinch zoom.
		/// </summary>
		public Vector2 m_zoomContains = Vector2.zero;

		public float m_rotateTime = 1.75f;

		/// <summary>
		/// Seconds without a completed rotation before the camera starts returning.
		/// </summary>
		public float m_waitingTimeToReturn = 3.3f;
		public float m_timeToReturn = 10.3f;

		private Vector3 m_startPosition = Vector3.zero;
		private Quaternion m_startPositionRotation;

		private float m_timeToReturnCounter = 0.0f;

		private bool m_rotating = false;
		private bool m_returning = false;

		private Coroutine m_rotateRoutine;
		private Coroutine m_returnRoutine;

		/// <summary>
		/// Captured in Awake, before Start runs the first rotation, so the return target is the
		/// pose the camera had when the scene loaded.
		/// </summary>
		void Awake()
		{
			m_startPosition = new Vector3(transform.position.x, transform.position.y,
										  transform.position.z);
			m_startPositionRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y,
                                                       transform.localEulerAngles.z);
		}

		void Start()
		{
			// The radius is the current distance to the target, stored as a negative z offset so
			// that rotating it places the camera behind the target. _distance is not set here, so
			// the first pinch rebuilds the radius from _distance (20 by default) plus or minus one
			// step.
			_distanceVector = new Vector3(0, 0, -Vector3.Distance(transform.position, _target.position));
			var angles = transform.localEulerAngles;
			_x = angles.y;
			_y = angles.x;

			InvokeRotate();
		}

		void LateUpdate()
		{
			// This check runs before the touch gate, so the camera still returns while the panel
			// is untouchable. m_returning stays true after a return ends, so no second return
			// starts until a rotation clears it.
			if (m_timeToReturnCounter >= m_waitingTimeToReturn && !m_returning)
			{
				m_timeToReturnCounter = 0.0f;
				if (m_rotateRoutine != null)
					StopCoroutine(m_rotateRoutine);
				if (m_returnRoutine != null)
					StopCoroutine(m_returnRoutine);
				m_rotating = false;
				m_returning = true;
				m_returnRoutine = StartCoroutine(ReturnCamera());
			}

			m_timeToReturnCounter += Time.smoothDeltaTime;

			// All drag and pinch input is ignored while the panel reports that it cannot be
			// touched.
			if (m_touchablePanel != null && !m_touchablePanel.Touchable)
				return;

			if (_target)
			{
				RotateControls();
				Zoom();
			}
		}

		private IEnumerator ReturnCamera()
		{
			Quaternion startRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y,
														  transform.localEulerAngles.z);
			Quaternion finalRotation = new Quaternion(m_startPositionRotation.x, m_startPositionRotation.y,
													  m_startPositionRotation.z, m_startPositionRotation.w);
			Vector3 startPosition = new Vector3(transform.position.x, transform.position.y,
												transform.position.z);

			Vector3 finalPosition = new Vector3(m_startPosition.x, m_startPosition.y,
												   m_startPosition.z);

			yield return null;

			float time = m_timeToReturn;

			while (time > 0.0f)
			{
				if (m_rotating)
					yield break;

				// t rises from 0 toward 1 as time runs down; for example, with m_timeToReturn 10.3
				// and 5.15 seconds left, t is 0.5.
				var t = Mathf.Clamp01(1.0f - time/m_timeToReturn);

				transform.rotation = Quaternion.Lerp(startRotation, finalRotation, t);
				transform.position = Vector3.Lerp(startPosition, finalPosition, t);
			
				// Re-deriving yaw and pitch lets a drag that interrupts the return continue from
				// the current orientation.
				var angles = transform.localEulerAngles;
				_x = angles.y;
				_y = angles.x;

				_distanceVector = new Vector3(0, 0, -Vector3.Distance(transform.position, _target.position));

				time -= Time.smoothDeltaTime;
				yield return null;

				// Resetting after each step keeps the idle counter near zero while the return
				// runs.
				m_timeToReturnCounter = 0.0f;
			}
		
			// The loop ends as soon as time drops to zero or below, possibly with t just under 1,
			// so the exact pose is set here.
			transform.rotation = finalRotation;
			transform.position = finalPosition;
            _distanceVector = new Vector3(0, 0, -Vector3.Distance(transform.position, _target.position));
			m_timeToReturnCounter = 0.0f;
		
			var finalAngles = transform.localEulerAngles;
			_x = finalAngles.y;
			_y = finalAngles.x;
		}

		private void RotateControls()
		{
			bool isUsed = false;

			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					var diff = Input.GetTouch(0).deltaPosition;
					// Moves with a zero delta do not count as input and do not restart the
					// rotation.
					if (Math.Abs(diff.x) > float.Epsilon || Math.Abs(diff.y) > float.Epsilon)
					{
						isUsed = true;
						// A quarter of the pixel delta, times the speed, becomes degrees: 8 px to
						// the right with _xSpeed 1 adds 2 degrees of yaw, and dragging up lowers
						// the pitch.
						_x += diff.x * _xSpeed / 4;
						_y += -diff.y * _ySpeed / 4;
					}
				}
			}

			if (!isUsed)
				return;

			// Only pitch is clamped and yaw is unbounded; with the default (0,0) limits the pitch
			// is pinned at 0.
			_y = Mathf.Clamp(_y, m_rotateYContains.x, m_rotateYContains.y);

			InvokeRotate();
		}

		/// <summary>
		/// Clearing both flags and stopping the return routine cancels any return in progress
		/// before the new rotation starts.
		/// </summary>
		private void InvokeRotate()
		{
			m_rotating = false;
			m_returning = false;

			if (m_rotateRoutine != null)
				StopCoroutine(m_rotateRoutine);
			if (m_returnRoutine != null)
				StopCoroutine(m_returnRoutine);
			m_rotateRoutine = StartCoroutine(Rotate());
		}

		private IEnumerator Rotate()
		{
			// ReturnCamera checks this flag and exits while a rotation is pending.
			m_rotating = true;
			m_returning = false;

			Quaternion startRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y,
														  transform.localEulerAngles.z);
			Quaternion finalRotation = Quaternion.Euler(_y, _x, transform.localEulerAngles.z);
		
			Vector3 startPosition = new Vector3(transform.position.x, transform.position.y,
												transform.position.z);

			// The camera goes to the target position plus the radius offset turned by the new
			// rotation.
			Vector3 finalPosition = finalRotation*_distanceVector + _target.position;

			yield return null;

			transform.rotation = finalRotation;
			transform.position = finalPosition;
		
			m_timeToReturnCounter = 0.0f;
			m_rotating = false;
		}

		private void Zoom()
		{
			if (Input.touchCount == 2)
			{
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);
				
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
				
				float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
				
				// A positive value means the fingers moved closer, which calls ZoomIn and shrinks
				// the distance. Each pinch frame moves exactly one _zoomStep, however far the
				// fingers travel.
				float dalta = prevMagnitude - currentMagnitude;

				if (dalta < 0.0f)
				{
					ZoomOut();
				}
				else if (dalta > 0.0f)
				{
					ZoomIn();
				}
			}
		}

		private void ZoomIn()
		{
			// For example, distance 20, step 1 and limits (5,30) give 19; at 5 the clamp keeps it
			// at 5.
			_distance -= _zoomStep;
			_distance = Mathf.Clamp(_distance, m_zoomContains.x, m_zoomContains.y);
			_distanceVector = new Vector3(0.0f, 0.0f, -_distance);

			InvokeRotate();
		}

		private void ZoomOut()
		{
			_distance += _zoomStep;
			_distance = Mathf.Clamp(_distance, m_zoomContains.x, m_zoomContains.y);
			_distanceVector = new Vector3(0.0f, 0.0f, -_distance);

			InvokeRotate();
		}

		/// <summary>
		/// Stops the rotate and return coroutines along with any others; m_rotating and m_returning
		/// keep their current values.
		/// </summary>
		public void Stop()
		{
			StopAllCoroutines();
		}
	}
}
