/*
 * Runs the local player's tank on the client. It reacts to a networked item's property, state,
 * teleport and damage events by rebuilding the visual tank model, mirroring hp, speed and cannon
 * scale, and hiding or respawning the tank. FixedUpdate moves and turns the rigidbody from the
 * public fields m_vMoveSpeed and m_vNewTargetRotation, which this class only reads. It then
 * measures the resulting speed to scroll the track texture, play movement sound and drive a
 * smoothed chase camera. A coroutine reports the cannon direction to the server every tenth of a
 * second. Handlers attached in OnAttachItem are removed in OnDetachItem, so the two must stay
 * paired.
 */
using System.Collections;
using System.Collections.Generic;
using EntryPoint;
using MMO.Client.Unity;
using UnityEngine;
using Core;
using ExitGames.Client.Photon;
using MMO.Client.Unity.Weapon;
using MMO.Common;
using SharedTypes;
using StaticData;
using UI;
using UI.Battle;
using Utils;
using Utils.Joystick;
using LevelObjects;

namespace LevelObjects
{
		public class Player : ItemView
		{
			// effects
			public Transform m_explosionEffect;
			public Transform m_vehiclekickEffect;

			//
			// CONTROLLER
			//

			public CharacterController m_charController;

			//
			// CAMERA
			//
			// save camera pivot point while team 1
			public Transform m_cameraPivotTeam1;
			// save camera pivot point while team 2
			public Transform m_cameraPivotTeam2;

			// Laser
			public Transform m_laserPrefab;

			/// <summary>
			/// Layers hit by the aiming-laser raycast in OnUpdate; the laser is shortened to the
			/// first hit on these layers.
			/// </summary>
			public LayerMask m_playerLaserTraceMask;

			//
			// sound
			//

			public AudioClip m_audioIdle;
			public AudioClip m_audioMove;

			//
			// UI
			//
			public ObjectLable m_uiViewPrefab;

			/// <summary>
			/// Transform the spawned label follows; it is handed to the label's Anchore in OnStart.
			/// </summary>
			public Transform m_uiLableAnchore;

			private ObjectLable m_uiView;

			//
			// Network
			//
			[HideInInspector] public Vector3 m_vTargetPos;

			private Vector3 m_viewOffset;

			[HideInInspector] public bool m_bMove;
			/// <summary>
			/// Wanted velocity in world units per second. FixedUpdate moves the body only while its
			/// magnitude exceeds 1 and the state is Idle.
			/// </summary>
			[HideInInspector] public Vector3 m_vMoveSpeed;
			/// <summary>
			/// Direction the body turns toward, blended 20% of the way from the current forward on
			/// each physics step.
			/// </summary>
			[HideInInspector] public Vector3 m_vNewTargetRotation;

			[HideInInspector] public bool m_bNetMove;

			private Vector3 m_vOldPos;
			/// <summary>
			/// Gap between the item's server position and the local transform; it is reset to zero
			/// on respawn.
			/// </summary>
			private Vector3 m_vPosMistake;

			/// <summary>
			/// Velocity measured from rigidbody displacement, not the requested one; track
			/// animation and sound read it.
			/// </summary>
			[HideInInspector] public Vector3 m_vSpeed;

			/// <summary>
			/// Last state received in Item_StateChanged; it gates movement, attacks and OnUpdate.
			/// </summary>
			private EItemStates m_eState;

			[HideInInspector] public TankView m_view;

			private Transform m_playerLaser;

			private DamageIndicatorSpawner m_uiDamageSpawner;

			//
			// Components cache
			//

			private AudioSource m_audio;

			/// <summary>
			/// Last cannon direction reported to the server, compared against the current one to
			/// limit requests.
			/// </summary>
			private Vector3 m_vOldRequestView;

			//
			// Rendering
			//
			private Vector3 m_vCannonStartLocalPos;

			//
			// phys frame time
			//

			private float m_fOldUpdateTime;

			//
			// RB components
			//
			[HideInInspector] public Vector3 m_vOldRequestTarget;
			[HideInInspector] public float m_fOldRequestVel;
			[HideInInspector] public Quaternion m_qOldCannonRotation;

			private Rigidbody m_rb;

			/// <summary>
			/// Rigidbody position at the last speed sample, the baseline for m_vSpeed.
			/// </summary>
			private Vector3 m_vStartFrameRbPos;

			//
			// Camera work
			//
			private Vector3 m_vAnimCameraOffset = Vector3.zero;
			/// <summary>
			/// Camera lead offset, smoothed toward ten units along the hull or the cannon forward
			/// depending on how recently the player shot.
			/// </summary>
			private Vector3 m_vAnimCameraCannonOffset = Vector3.zero;

			/// <summary>
			/// Camera offset from the tank, taken from the team pivot in OnChangeTeam.
			/// </summary>
			private Vector3 m_vCameraPivotOffset;

			//
			// Controller vars
			//

			private int m_iPhysFrameId;
			/// <summary>
			/// m_iPhysFrameId counts FixedUpdate calls and m_iCurrPhysFrameId holds the last
			/// counted frame that was sampled, so speed is resampled once per physics step.
			/// </summary>
			private int m_iCurrPhysFrameId;

			//
			// Vehicle vars
			//
			private int m_iVehicleId;
			private vehicle m_vehicle;

			/// <summary>
			/// Active input controller, chosen by the VehicleId setter; OnUpdate drives only this
			/// field, so nothing runs until a vehicle id has been set.
			/// </summary>
			private IController m_controller;

			private Dictionary<string, IController> m_controllers;

			/// <summary>
			/// Falls back to the "standart" controller when none is chosen; OnUpdate reads the
			/// field directly, so this fallback does not apply there.
			/// </summary>
			private IController Controller
			{
				get
				{
					if (m_controller == null)
					{
						m_controller = Controllers["standart"];
					}
					return m_controller;
				}
			}
			/// <summary>
			/// Built lazily with two entries, "standart" and "sau", on first access.
			/// </summary>
			private Dictionary<string, IController> Controllers
			{
				get
				{
					if (m_controllers == null)
					{
						m_controllers = new Dictionary<string, IController>();
						m_controllers["standart"] = new MobileController();
						m_controllers["sau"] = new MobileSauController();
					}
					return m_controllers;
				}
			}

			/// <summary>
			/// Set by Attack; for three seconds afterwards the camera leads the cannon direction
			/// instead of the hull.
			/// </summary>
			private float m_fLastShootTime;

			private Coroutine m_viewDirCoroutine;


			private int VehicleId
			{
				get { return m_iVehicleId; }
				// The controller changes only when static data has a row for the id; otherwise
				// TryGetValue leaves m_vehicle null and the previous controller stays.
				set
				{
					m_iVehicleId = value;
					if (StaticDb.Instance.vehicle.TryGetValue(m_iVehicleId, out m_vehicle))
					{
						m_controller = IsSau ? Controllers["sau"] : Controllers["standart"];
					}
				}
			}
			/// <summary>
			/// Looks the vehicle up again when the cache is empty, so it can still return null for
			/// an unknown id.
			/// </summary>
			private vehicle Vehicle
			{
				get
				{
					if (m_vehicle == null)
					{
						StaticDb.Instance.vehicle.TryGetValue(VehicleId, out m_vehicle);
					}
					return m_vehicle;
				}
			}

			/// <summary>
			/// True when the vehicle's has_tower value is zero or less, and false when there is no
			/// vehicle data. Such vehicles skip body turning and cannon direction reports.
			/// </summary>
			public bool IsSau
			{
				get
				{
					if (Vehicle == null)
					{
						return false;
					}
					return Vehicle.has_tower.Value <= 0;
				}
			}

			//
			// Properties
			//

			int CalculateVelocity()
			{
				// The property is unboxed as int, so it has to be stored as a boxed int.
				return (int)Item.Property[(byte)ItemFields.Velocity];
			}


			/// <summary>
			/// Hp divided by max hp, for example 30 of 120 gives 0.25.
			/// </summary>
			public float HpProgress { get; private set; }

			public float MoveSpeed { get; private set; }

			/// <summary>
			/// Caps only the upper end: a flexibility of 200 gives 2.0, which is clamped to 1.5. A
			/// value of 80 gives 0.8, which is kept. The cannon is scaled uniformly.
			/// </summary>
			public float DamageMult
			{
				set
				{
					float fMult = value;
					if (value >= 1.5f)
					{
						fMult = 1.5f;
					}
					if (m_view != null)
					{
						m_view.m_cannon.localScale = new Vector3(fMult, fMult, fMult);
					}
				}
			}

			/// <summary>
			/// Caches components and spawns the hidden label under the rules canvas before the base
			/// start runs.
			/// </summary>
			protected override void OnStart()
			{
				// controller
				m_rb = GetComponent<Rigidbody>();
				// sound
				m_audio = GetComponent<AudioSource>();

				//
				// UI 
				//
				m_uiView = Instantiate<ObjectLable>(m_uiViewPrefab);
				m_uiView.Anchore = m_uiLableAnchore;
				// Passing false keeps the label's local layout rather than its world position when
				// it is reparented into the canvas.
				m_uiView.transform.SetParent(Game.Instance.Rules.m_canvas.transform, false);
				m_uiView.Hide();

				m_uiDamageSpawner = m_uiView.gameObject.GetComponent<DamageIndicatorSpawner>();

				base.OnStart();
			}


			/// <summary>
			/// Subscribes to the item's events, starts the direction-report loop and registers the
			/// player with the rules.
			/// </summary>
			protected override void OnAttachItem()
			{
				Item.StateChanged += Item_StateChanged;
				Item.Teleported += Item_Teleported;
				Item.PropertyChanged += Item_PropertyChanged;
				Item.SetProperty += Item_SetProperty;
				Item.OnGetDamage += Item_GetDamage;


				// start view loop
				m_viewDirCoroutine = StartCoroutine(UpdateViewDir());

				Game.Instance.Rules.OnCreatePlayer(this);
			}

			/// <summary>
			/// Undoes OnAttachItem: unsubscribes the same five handlers, stops the direction loop
			/// and cancels any pending invoke of OnUpdate.
			/// </summary>
			protected override void OnDetachItem()
			{
				Item.StateChanged -= Item_StateChanged;
				Item.Teleported -= Item_Teleported;
				Item.PropertyChanged -= Item_PropertyChanged;
				Item.SetProperty -= Item_SetProperty;
				Item.OnGetDamage -= Item_GetDamage;

				if (m_viewDirCoroutine != null)
				{
					StopCoroutine(m_viewDirCoroutine);
				}
				CancelInvoke("OnUpdate");
			}

			public void AnimateShoot(Bullet bullet)
			{
			}

			/// <summary>
			/// Handles one changed field per call; a vehicle change rebuilds the model, rereads
			/// speed and recreates the laser.
			/// </summary>
			void Item_PropertyChanged(MMO.Client.Unity.Item item, ItemFields name, object value)
			{
				if (name == ItemFields.VehicleId)
				{
					int vehicleId = (int)value;
					ChangeView(vehicleId);
					MoveSpeed = CalculateVelocity();

					if (m_playerLaser != null)
					{
						AppEntry.DestroyGameObject(m_playerLaser.gameObject);
					}

					// The laser is parented to the cannon of the model just built, so it follows
					// that cannon.
					m_playerLaser = Instantiate(m_laserPrefab);
					m_playerLaser.parent = m_view.m_cannon;
					m_playerLaser.localPosition = Vector3.zero;
					m_playerLaser.localRotation = Quaternion.identity;
				}
				else if (name == ItemFields.Team)
				{
					OnChangeTeam((int)value);
				}
				else if (name == ItemFields.Hp)
				{
					UpdateHpView();
				}
				else if (name == ItemFields.Velocity)
				{
					MoveSpeed = CalculateVelocity();
				}
				else if (name == ItemFields.Flexibility)
				{
					int flexibility = (int)Item.Property[(byte)ItemFields.Flexibility];
					// The field is a percentage: 125 becomes a multiplier of 1.25.
					DamageMult = (float)flexibility / 100.0f;
				}
			}

			/// <summary>
			/// Unclamped linear blend, for example Lerp(2, 6, 0.25) gives 3.
			/// </summary>
			private static float Lerp(float fMin, float fMax, float fProgress)
			{
				return fMin + (fMax - fMin) * fProgress;
			}

			/// <summary>
			/// Applies a full property snapshot field by field. UpdateHpView always runs but
			/// returns early unless both hp keys are present.
			/// </summary>
			void Item_SetProperty(MMO.Client.Unity.Item item)
			{
				if (item.Property.ContainsKey((byte)ItemFields.VehicleId))
				{
					int vehicleId = (int)Item.Property[(byte)ItemFields.VehicleId];

					ChangeView(vehicleId);
					MoveSpeed = CalculateVelocity();

					if (m_playerLaser != null)
					{
						AppEntry.DestroyGameObject(m_playerLaser.gameObject);
					}

					m_playerLaser = Instantiate(m_laserPrefab);
					m_playerLaser.parent = m_view.m_cannon;
					m_playerLaser.localPosition = Vector3.zero;
					m_playerLaser.localRotation = Quaternion.identity;
				}
				if (item.Property.ContainsKey((byte)ItemFields.Team))
				{
					// Routes the team through Item_PropertyChanged so the camera setup and rules
					// notification use the same path.
					Item_PropertyChanged(item, ItemFields.Team, item.Property[(byte)ItemFields.Team]);
				}
				if (item.Property.ContainsKey((byte)ItemFields.Velocity))
				{
					MoveSpeed = CalculateVelocity();
				}
				if (item.Property.ContainsKey((byte)ItemFields.Flexibility))
				{
					int flexibility = (int)Item.Property[(byte)ItemFields.Flexibility];
					DamageMult = (float)flexibility / 100.0f;
				}
				UpdateHpView();
			}

			/// <summary>
			/// Replaces the visual model and copies its box collider onto the root, then disables
			/// the model's collider so only the root one collides. The model must carry a
			/// BoxCollider.
			/// </summary>
			private void ChangeView(int iId)
			{
				// if need rebuild view 
				if (m_view != null)
				{
					Destroy(m_view.gameObject);
				}

				m_view = Factory.Instance.InstanceTankView(iId, transform);
				m_viewOffset = m_view.transform.localPosition;
				// Resets the target to the current position so no stale target carries over to the
				// new model.
				m_vTargetPos = transform.position;
				// save start cannon
				m_vCannonStartLocalPos = m_view.m_cannon.localPosition;


				// change collider size
				BoxCollider collider = GetComponent<BoxCollider>();
				if (collider == null)
				{
					collider = gameObject.AddComponent<BoxCollider>();
				}
				BoxCollider curColider = m_view.GetComponent<BoxCollider>();

				collider.center = curColider.center;
				collider.size = curColider.size;
				curColider.enabled = false;
				// Set after the model exists so the controller choice matches the new vehicle.
				VehicleId = iId;
				// if need hide
				if (m_eState == EItemStates.Death || m_eState == EItemStates.VehicleKick)
				{
					m_view.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// Snaps position and yaw to the item and moves the camera to the same pivot offset
			/// from the new spot.
			/// </summary>
			void Item_Teleported(MMO.Client.Unity.Item item)
			{
				transform.position = item.Position;
				transform.rotation = Quaternion.Euler(0.0f, item.Rotation, 0.0f);
				Camera.main.transform.position = transform.position + m_vCameraPivotOffset;
			}

			void Item_Moved(MMO.Client.Unity.Item item, MMO.Common.NetData.ItemMoved moved)
			{
				m_vOldPos = transform.position;
				// check if teleport
				m_vPosMistake = item.Position - transform.position;

				if (m_vPosMistake.magnitude > 5.0f)
				{
				}
			}

			/// <summary>
			/// Any team other than Team1 uses the second pivot. Both pivots are destroyed after
			/// use, so Unity's null check makes later calls skip the camera setup, while the rules
			/// are notified every time.
			/// </summary>
			private void OnChangeTeam(int iTeam)
			{
				if (iTeam == (int)ETeam.Team1)
				{
					if (m_cameraPivotTeam1 != null)
					{
						Camera.main.transform.position = m_cameraPivotTeam1.position;
						Camera.main.transform.rotation = m_cameraPivotTeam1.rotation;
						m_vCameraPivotOffset = m_cameraPivotTeam1.position - transform.position;
						Destroy(m_cameraPivotTeam1.gameObject);
						Destroy(m_cameraPivotTeam2.gameObject);
					}
				}
				else
				{
					if (m_cameraPivotTeam2 != null)
					{
						Camera.main.transform.position = m_cameraPivotTeam2.position;
						Camera.main.transform.rotation = m_cameraPivotTeam2.rotation;
						m_vCameraPivotOffset = m_cameraPivotTeam2.position - transform.position;
						Destroy(m_cameraPivotTeam1.gameObject);
						Destroy(m_cameraPivotTeam2.gameObject);
					}
				}

				Game.Instance.Rules.OnCangePlayerTeam(this, iTeam);
			}

			/// <summary>
			/// Every 0.1 s this sends a point ten units ahead of the cannon, but only once the unit
			/// direction has moved more than 0.1, about 5.7 degrees.
			/// </summary>
			private IEnumerator UpdateViewDir()
			{
				while (true)
				{
					yield return new WaitForSeconds(0.1f);

					if (m_view == null)
					{
						continue;
					}

					if (IsSau)
					{
						continue;
					}

					if ((m_vOldRequestView - m_view.m_cannon.forward).magnitude > 0.1f)
					{
						m_vOldRequestView = m_view.m_cannon.forward;
						Item.RequestLookToPoint(transform.position + (m_view.m_cannon.forward * 10.0f));
					}
				}
			}

			/// <summary>
			/// Only negative values are shown; zero or positive damage is ignored here.
			/// </summary>
			void Item_GetDamage(MMO.Client.Unity.Item item, int damage)
			{
				if (damage < 0)
				{
					m_uiDamageSpawner.ShowDamage(damage);
				}
			}

			/// <summary>
			/// The state is stored first so movement, attacks and OnUpdate see it at once. Death
			/// and VehicleKick hide the tank and disable colliders, and Idle restores them at the
			/// item's position.
			/// </summary>
			void Item_StateChanged(EItemStates newState, EItemStates oldState)
			{
				m_eState = newState;

				if (newState == EItemStates.Death)
				{
					// hide tank
					if (m_uiView != null)
					{
						m_uiView.gameObject.SetActive(false);
					}
					m_audio.Stop();
					// Assumes ChangeView has already built the model.
					m_view.gameObject.SetActive(false);
					// The effect is placed flat at ground height 0.1 below the tank and removed
					// after 10 s.
					Transform eff = Instantiate(m_explosionEffect,
						new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90.0f, 0.0f, 0.0f));
					AppEntry.DestroyGameObject(eff.gameObject, 10.0f);


					Game.Instance.OnDeathLocalPlayer();

					Collider[] colliders = GetComponents<Collider>();

					foreach (Collider col in colliders)
					{
						col.enabled = false;
					}

					CancelInvoke("OnUpdate");
				}
				else if (newState == EItemStates.VehicleKick)
				{
					// hide tank
					if (m_uiView != null)
					{
						m_uiView.gameObject.SetActive(false);
					}
					m_audio.Stop();
					m_view.gameObject.SetActive(false);
					Transform eff = Instantiate(m_vehiclekickEffect,
						new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90.0f, 0.0f, 0.0f));
					AppEntry.DestroyGameObject(eff.gameObject, 10.0f);

					Collider[] colliders = GetComponents<Collider>();

					foreach (Collider col in colliders)
					{
						col.enabled = false;
					}

					CancelInvoke("OnUpdate");

					Game.Instance.OnEmptyAmmoLocalPlayer();
					// Invoked by name, so the string must match DelayedVehicleKick; death is
					// reported three seconds after the empty-ammo notice.
					Invoke("DelayedVehicleKick", 3.0f);
				}
				else if (newState == EItemStates.Idle)
				{
					if (m_uiView != null)
					{
						m_uiView.gameObject.SetActive(true);
					}
					m_view.gameObject.SetActive(true);
					// update position
					transform.position = Item.Position;
					// The targets are reset to the respawn point so no movement toward the old
					// position resumes.
					m_vTargetPos = transform.position;
					m_vOldRequestTarget = m_vTargetPos;
					m_vPosMistake = Vector3.zero;
					m_bMove = false;

					Collider[] colliders = GetComponents<Collider>();

					foreach (Collider col in colliders)
					{
						col.enabled = true;
					}

					// spawn effect
					Transform respEff = Instantiate(Factory.Instance.m_respShieldEffect, transform.position,
						transform.rotation);
					respEff.parent = transform;
					AppEntry.DestroyGameObject(respEff.gameObject, 5.0f);
				}
			}

			void DelayedVehicleKick()
			{
				Game.Instance.OnDeathLocalPlayer();
			}

			/// <summary>
			/// Skips until both hp keys exist; for example 45 of 150 gives 0.3.
			/// </summary>
			void UpdateHpView()
			{
				if (!Item.Property.ContainsKey((byte)ItemFields.HpMax) ||
				    !Item.Property.ContainsKey((byte)ItemFields.Hp))
				{
					return;
				}
				int iMaxHp = (int)Item.Property[(byte)ItemFields.HpMax];
				int iHp = (int)Item.Property[(byte)ItemFields.Hp];
				HpProgress = (float)iHp / (float)iMaxHp;
			}

			/// <summary>
			/// Recoil: it snaps the cannon to rest and pushes it back 0.5 units along its forward.
			/// Each frame it lerps toward rest with t rising past 1 over 0.5 s, then snaps exactly
			/// to rest.
			/// </summary>
			IEnumerator AnimateCannon()
			{
				float fStartTime = Time.time;
				m_view.m_cannon.localPosition = m_vCannonStartLocalPos;
				m_view.m_cannon.position = m_view.m_cannon.position - m_view.m_cannon.transform.forward * 0.5f;
				while (true)
				{
					yield return null;

					// At 0.25 s t is 0.5, and the lerp starts from the current position, so the
					// return eases out.
					float fDt = (Time.time - fStartTime) / 0.5f;
					m_view.m_cannon.transform.localPosition = Vector3.Lerp(m_view.m_cannon.transform.localPosition, m_vCannonStartLocalPos, fDt);

					if (fDt > 1.0f)
					{
						break;
					}
				}
				m_view.m_cannon.transform.localPosition = m_vCannonStartLocalPos;
			}
			
			/// <summary>
			/// Sends the muzzle position and cannon direction, except while dead.
			/// </summary>
			public void TryAltAttack()
			{
				if (m_eState != EItemStates.Death)
				{
					Game.Instance.NetGame.Avatar.TryAltAttack(m_view.m_bulletSpawn.position, m_view.m_cannon.forward);
				}
			}

			public void TryAttack(BaseWeapon weapon)
			{
				if (m_eState != EItemStates.Death)
				{
					weapon.TryAttack(m_view.m_bulletSpawn.position, m_view.m_cannon.forward);
				}
			}



			/// <summary>
			/// At a speed of (4,0,0) and a fixedDeltaTime of 0.02 the step is 0.08. Height is
			/// pinned at 0.25, and the body turns unless IsSau. Slower or non-Idle tanks only turn
			/// in place.
			/// </summary>
			public void FixedUpdate()
			{
				m_iPhysFrameId++;

				if (m_vMoveSpeed.magnitude > 1.0f && m_eState == EItemStates.Idle)
				{
					Vector3 step = m_vMoveSpeed * Time.fixedDeltaTime;
					Vector3 newPos = transform.position + step;
					newPos.y = 0.25f;
					if (!IsSau)
					{
						m_rb.MoveRotation(Quaternion.LookRotation(Vector3.Lerp(m_view.transform.forward, m_vNewTargetRotation, 0.2f)));
					}

					m_rb.MovePosition(newPos);
				}
				else if (m_view != null && !IsSau)
				{
					m_rb.MoveRotation(Quaternion.LookRotation(Vector3.Lerp(m_view.transform.forward, m_vNewTargetRotation, 0.2f)));
				}

				UpdateMoveView();
			}

			/// <summary>
			/// Measures real motion from rigidbody displacement; inside FixedUpdate Time.deltaTime
			/// equals the fixed step, so 0.08 moved over 0.02 gives 4 units per second.
			/// </summary>
			private void UpdateMoveView()
			{
				//
				// calculate save speed
				//
				Vector3 curRbPos = m_rb.position;
				Vector3 pos1Dist = curRbPos - m_vStartFrameRbPos;
				// update latest speed params
				if (m_iPhysFrameId != m_iCurrPhysFrameId)
				{
					m_vStartFrameRbPos = curRbPos;
					m_vSpeed = pos1Dist * (1.0f / Time.deltaTime);
					m_iCurrPhysFrameId = m_iPhysFrameId;
				}
				float fMoveSpeed = m_vSpeed.magnitude;

				//
				// view work
				//
				if (m_view != null)
				{
					// animate track
					if (m_view.m_bodyRenderer != null && fMoveSpeed > 0.1f)
					{
						foreach (Material mat in m_view.m_bodyRenderer.materials)
						{
							Vector2 vOffset = mat.GetTextureOffset("_MainTex");

							// check move reverse
							float fDotProd = Vector3.Dot(m_vSpeed.normalized, m_view.transform.forward);
							if (fDotProd > 0.0f)
							{
								vOffset.y += fMoveSpeed * Time.deltaTime;
							}
							else
							{
								vOffset.y -= fMoveSpeed * Time.deltaTime;
							}
							mat.SetTextureOffset("_MainTex", vOffset);
						}
					}

					// update sound
					if (fMoveSpeed > 0.1f && !m_audio.isPlaying)
					{
						if (m_view.m_audioMove != null)
						{
							m_audio.clip = m_view.m_audioMove;
						}
						else
						{
							m_audio.clip = m_audioMove;
						}

						m_audio.Play();
					}
					else if (fMoveSpeed < 0.1f && m_audio.isPlaying)
					{
						m_audio.Stop();
					}
				}
				//
				// camera movement
				//
				if (Time.time - m_fLastShootTime > 3.0f)
				{
					m_vAnimCameraCannonOffset = Vector3.Lerp(m_vAnimCameraCannonOffset, transform.forward * 10.0f, Time.deltaTime * 0.5f);
				}
				else
				{
					m_vAnimCameraCannonOffset = Vector3.Lerp(m_vAnimCameraCannonOffset, m_view.m_cannon.forward * 10.0f, Time.deltaTime * 2.0f);
				}
				// With a step of 0.02 the factor is 0.1, so the camera closes 10% of the gap each
				// step.
				m_vAnimCameraOffset = Vector3.Lerp(m_vAnimCameraOffset, transform.position + m_vCameraPivotOffset + m_vAnimCameraCannonOffset, Time.deltaTime * 5.0f);
				Camera.main.transform.position = m_vAnimCameraOffset;
			}

			void Update()
			{
				OnUpdate();
			}

			void LateUpdate()
			{
				OnLateUpdate();
			}

			/// <summary>
			/// Runs only with a model in the Idle state. It sizes the laser, lifts a fallen tank
			/// and drives the controller.
			/// </summary>
			protected override void OnUpdate()
			{
				if (m_view == null)
				{
					return;
				}

				if (m_eState != EItemStates.Idle)
				{
					return;
				}

				float fDeltaTime = Time.time - m_fOldUpdateTime;
				m_fOldUpdateTime = Time.time;

				if (m_playerLaser != null)
				{
					RaycastHit rayHit;
					// Casts up to 18 units; a hit at 9 scales the laser to 0.5. A hit at 5 or
					// closer keeps the previous scale, and no hit restores full length.
					if (Physics.Raycast(m_view.m_bulletSpawn.position, m_view.m_cannon.forward, out rayHit, 18.0f, m_playerLaserTraceMask))
					{
						if (rayHit.distance > 5.0f)
						{
							m_playerLaser.localScale = new Vector3(1.0f, 1.0f, rayHit.distance / 18.0f);
						}
					}
					else
					{
						m_playerLaser.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					}
				}

				// check fall down
				if (transform.position.y < -2.0f)
				{
					transform.position = new Vector3(transform.position.x, 3.0f, transform.position.z);
				}

				if (m_controller != null)
				{
					m_controller.OnUpdate(this);
				}
			}

			/// <summary>
			/// The shot time is recorded even if the avatar rejects the attack, while the recoil
			/// plays only on success.
			/// </summary>
			public void Attack()
			{
				m_fLastShootTime = Time.time;
				if (Game.Instance.NetGame.Avatar.TryAttack(m_view.m_bulletSpawn.position, m_view.m_cannon.forward))
				{
					StartCoroutine(AnimateCannon());
				}
			}
		}
}
