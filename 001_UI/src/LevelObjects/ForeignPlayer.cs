/*
 * Drives the client-side view of another player's tank or an AI tank from server item events.
 * Attaching an item subscribes to its events and starts OnUpdate and OnLateUpdate on a 0.02 s
 * repeat. Item_SetProperty then builds the tank model and name label, and for AI items an
 * NpcStateMachine, and sets m_bInited, which gates the movement, aim and HP handlers. Item_Moved
 * and Item_LookingTo only store targets and velocity, and OnUpdate turns them into Rigidbody
 * moves, cannon and hull rotation, track scrolling, engine sound and radar markers. Death or kick
 * hides the tank behind an effect, and Idle shows it again.
 */
using System.Collections;
using UnityEngine;
using MMO.Client.Unity;
using MMO.Common.NetData;
using System;
using UI;
using LevelObjects;
using UI.Extensions;
using UI.Battle;
using Npc;
using MMO.Common;

namespace LevelObjects
{
    public class ForeignPlayer : LevelObjects.ItemView
    {
        public float MoveSpeed { get; private set; }

        /// <summary>
        /// Reads the State entry of the item's property dictionary, and reads as Idle while that
        /// key is missing.
        /// </summary>
        public Npc.NpcStates CurrentState
        {
            get
            {
                object v;
                if (!Item.Property.TryGetValue((byte)MMO.Common.ItemFields.State, out v))
                    return NpcStates.Idle;
                return (byte)(int)v;
            }
        }
        
        /// <summary>
        /// Model built by Factory in Item_SetProperty. Until it exists, OnUpdate returns at once
        /// and the cannon animation does nothing.
        /// </summary>
        private TankView m_view;
        
        /// <summary>
        /// The model's spawn local position raised by 0.1, reapplied to the model on every
        /// Item_Moved.
        /// </summary>
        private Vector3 m_viewOffset;
        private Quaternion m_vTargetLook;
        private bool m_bInited;
        /// <summary>
        /// Server velocity from the last Item_Moved on the XZ plane. It drives prediction, hull
        /// facing, track scrolling and engine sound.
        /// </summary>
        private Vector3 m_vSvVel;
        private Vector3 m_vTargetPos;
        private ObjectLable m_uiView;
        private DamageIndicatorSpawner m_uiDamageSpawner;
        private bool m_bHideFromRadar;
        private Vector3 m_vNewTargetRotation;
        private AudioSource m_audio;
        private Vector3 m_vCannonStartLocalPos;
        /// <summary>
        /// Time of the previous OnUpdate, so fDt is the real gap between ticks, about 0.02 s under
        /// the repeating invoke.
        /// </summary>
        private float m_fOldUpdateTime;
        public Transform m_explosionEffect;
        public Transform m_vehiclekickEffect;
        public Transform m_radarTeam1;
        public Transform m_radarTeam2;
        public ObjectLable m_uiViewPrefab;
        public Transform m_uiLableAnchore;
        public CharacterController m_charController;
        public AudioClip m_audioIdle;
        public AudioClip m_audioMove;
        /// <summary>
        /// Move flag from the last Item_Moved. It picks velocity prediction when true and a
        /// MoveSpeed catch-up when false.
        /// </summary>
        private bool m_bNetMoved;
        /// <summary>
        /// Server position minus local position at the last Item_Moved. StartMoveInterpolation adds
        /// it scaled by fDt on every tick until the next update replaces it.
        /// </summary>
        private Vector3 m_vPosMistake;
        private Rigidbody m_rb;
        private NpcStateMachine m_stateMachine;
        private TankView m_tankView;
        /// <summary>
        /// Vehicle id kept so OnUpdate can look up has_tower in StaticDb.
        /// </summary>
        private int m_iVehicleId;

        /// <summary>
        /// Cached on first access from transform.SafeForEach. While the cache stays null, the
        /// lookup repeats on each access.
        /// </summary>
        public TankView TankView
        {
            get
            {
                if (m_tankView == null)
                {
                    transform.SafeForEach<TankView>(v =>
                    {
                        m_tankView = v;
                    });
                }
                return m_tankView;
            }
        }

        /// <summary>
        /// Takes the multiplier as a cannon scale with a ceiling of 1.5, for example 120 hundredths
        /// gives 1.2 and 200 gives 1.5. Values below 1.5 pass unchanged, and nothing is applied
        /// before the model exists.
        /// </summary>
        public float DamageMult
        {
            set
            {
                float fRealVal = value;
                if (value >= 1.5f)
                    fRealVal = 1.5f;
                if (m_view != null)
                {
                    m_view.m_cannon.localScale = new Vector3(fRealVal,fRealVal,fRealVal);
                }
            }
        }

        /// <summary>
        /// Marker objects are switched only when this tank is on another team than the local
        /// player. While hidden, OnUpdate stops re-enabling them.
        /// </summary>
        public override void HideFromRadar(bool bHide)
        {
            m_bHideFromRadar = bHide;
            if (Core.Game.Instance.Rules.LocalPlayer != null && Core.Game.Instance.Rules.LocalPlayer.Item.Team != Item.Team)
            {
                m_radarTeam1.gameObject.SetActive(!bHide);
                m_radarTeam2.gameObject.SetActive(!bHide);
            }
        }

        public void AnimateShoot(Bullet bullet)
        {
            if(gameObject.activeInHierarchy)
                StartCoroutine(AnimateCannon());
        }

        /// <summary>
        /// Pushes the cannon 0.5 back along its forward axis, then eases it to its rest position.
        /// Each frame lerps by fDt = elapsed / 0.5, so at 0.25 s it covers half the remaining gap,
        /// and after 0.5 s the loop exits and snaps it home.
        /// </summary>
        IEnumerator AnimateCannon()
        {
            if (m_view != null && m_view.m_cannon != null)
            {
                float fStartTime = Time.time;
                m_view.m_cannon.localPosition = m_vCannonStartLocalPos;
                m_view.m_cannon.position -= m_view.m_cannon.transform.forward * 0.5f;
                while (true)
                {
                    yield return null;
                    float fDt = (Time.time - fStartTime) / 0.5f;

                    m_view.m_cannon.transform.localPosition = Vector3.Lerp(m_view.m_cannon.transform.localPosition, m_vCannonStartLocalPos, fDt);
                    if (fDt > 1f)
                        break;
                }
                m_view.m_cannon.transform.localPosition = m_vCannonStartLocalPos;
            }
        }

        /// <summary>
        /// Creates the name and HP label on the game canvas, tied to m_uiLableAnchore. m_vTargetPos
        /// starts at the current position so the catch-up move stays idle until the first server
        /// update.
        /// </summary>
        protected override void OnStart()
        {
            m_rb = GetComponent<Rigidbody>();
            m_uiView = GameObject.Instantiate(m_uiViewPrefab);
            m_uiView.Anchore = m_uiLableAnchore;
            m_uiView.transform.SetParent(Core.Game.Instance.Rules.m_canvas.transform, false);
            

            m_uiDamageSpawner = m_uiView.gameObject.GetComponent<DamageIndicatorSpawner>();
            m_vTargetPos = transform.position;
            m_audio = GetComponent<AudioSource>();
        }

        protected override void OnEnd()
        {
            base.OnEnd();
        }

        protected override void OnUpdate()
        {
            if (m_view == null)
                return;
            float fDt = Time.time - m_fOldUpdateTime;
            // Enemy tanks get the m_radarTeam1 marker and allies the m_radarTeam2 one, and the
            // label is flagged as enemy or not to match.
            if (!m_bHideFromRadar)
            {
                if (Core.Game.Instance.Rules.LocalPlayer != null && Core.Game.Instance.Rules.LocalPlayer.Item != null && Core.Game.Instance.Rules.LocalPlayer.Item.Team != this.Item.Team)
                {
                    m_uiView.IsEnemy = true;
                    if(!m_radarTeam1.gameObject.activeInHierarchy) m_radarTeam1.gameObject.SetActive(true);
                    if(m_radarTeam1.gameObject.activeInHierarchy) m_radarTeam2.gameObject.SetActive(false);
                }
                else
                {
                    m_uiView.IsEnemy = false;
                    if (m_radarTeam1.gameObject.activeInHierarchy) m_radarTeam1.gameObject.SetActive(false);
                    if (!m_radarTeam1.gameObject.activeInHierarchy) m_radarTeam2.gameObject.SetActive(true);
                }
            }


            // A tank the server marks as moving is predicted forward, otherwise it is pulled
            // toward the last known position.
            if(m_bNetMoved)
                StartMoveInterpolation(fDt);
            else
                StopMoveInterpolation(fDt);
            // The cannon turns 10 % of the way to the aim each tick. For vehicles without a turret
            // (has_tower <= 0), the local rotation is then reset so the cannon stays aligned with
            // the hull.
            if (m_view.IsVisible)
            {
                m_view.m_cannon.transform.rotation = Quaternion.Lerp(m_view.m_cannon.transform.rotation, m_vTargetLook, 0.1f);
                StaticData.vehicle vehicleData;
                if (StaticDb.Instance.vehicle.TryGetValue(m_iVehicleId, out vehicleData))
                {
                    if (vehicleData.has_tower <= 0)
                    {
                        m_view.m_cannon.transform.localRotation = Quaternion.identity;
                    }
                }

                // Above 0.3 speed the hull turns 20 % per tick toward the travel direction. A
                // turretless vehicle standing still turns its hull toward the aim.
                if (m_vSvVel.magnitude > 0.3f)
                {
                    transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, m_vSvVel.normalized, 0.2f));
                }
                else if (vehicleData != null && vehicleData.has_tower<=0)
                {
                    transform.rotation = Quaternion.Lerp(m_view.m_cannon.rotation, m_vTargetLook, 0.1f);
                }
            }

            // Above 0.2 speed the engine clip plays, preferring the model's own move clip, and
            // stops once the speed falls back.
            if (m_vSvVel.magnitude > 0.2f)
            {
                if (!m_audio.isPlaying)
                {
                    if(m_view.m_audioMove != null)
                        m_audio.clip = m_view.m_audioMove;
                    else
                        m_audio.clip = m_audioMove;
                    m_audio.Play();
                }
                if (m_view.IsVisible && m_view.m_bodyRenderer != null)
                {
                    // Scrolls the body texture's V offset by speed times fDt, so at speed 5 and
                    // fDt 0.02 it shifts 0.1 per tick and the tracks appear to roll.
                    foreach (Material m in m_view.m_bodyRenderer.materials)
                    {
                        Vector2 vOffset = m.GetTextureOffset("_MainTex");
                        vOffset.y += m_vSvVel.magnitude * fDt;
                        m.SetTextureOffset("_MainTex", vOffset);
                    }
                }

            }
            else if (m_audio.isPlaying)
                m_audio.Stop();
            m_fOldUpdateTime = Time.time;
        }

        protected override void OnLateUpdate()
        {
            if (m_stateMachine != null)
                m_stateMachine.Update();
        }

        /// <summary>
        /// Each of the eight handlers is removed again in OnDetachItem. The repeating invokes stand
        /// in for Update, which this class does not define.
        /// </summary>
        protected override void OnAttachItem()
        {
            Item.Moved += Item_Moved;
            Item.LookingTo += Item_LookingTo;
            Item.StateChanged += Item_StateChanged;
            Item.Teleported += Item_Teleported;
            Item.SetProperty += Item_SetProperty;
            Item.VisibilityChanged += Item_VisibilityChanged;
            Item.PropertyChanged += Item_PropertyChanged;
            Item.OnGetDamage += Item_GetDamage;
            InvokeRepeating("OnUpdate", 0.02f, 0.02f);
            InvokeRepeating("OnLateUpdate", 0.02f, 0.02f);
        }

        protected override void OnDetachItem()
        {
            CancelInvoke("OnUpdate");
            CancelInvoke("OnLateUpdate");
            Item.Moved -= Item_Moved;
            Item.LookingTo -= Item_LookingTo;
            Item.StateChanged -= Item_StateChanged;
            Item.Teleported -= Item_Teleported;
            Item.SetProperty -= Item_SetProperty;
            Item.VisibilityChanged -= Item_VisibilityChanged;
            Item.PropertyChanged -= Item_PropertyChanged;
            Item.OnGetDamage -= Item_GetDamage;
        }

        /// <summary>
        /// Velocity arrives as an int and is used directly as the catch-up speed. DamageMult
        /// arrives in hundredths.
        /// </summary>
        void Item_PropertyChanged(MMO.Client.Unity.Item item, MMO.Common.ItemFields field, object value)
        {
            switch (field)
            {
                case MMO.Common.ItemFields.Hp:
                    {
                        UpdateHpView();
                    }
                    break;
                case MMO.Common.ItemFields.Velocity:
                    {
                        int iMoveSpeed = (int)Item.Property[(byte)MMO.Common.ItemFields.Velocity];
                        MoveSpeed = iMoveSpeed;
                    }
                    break;
                case MMO.Common.ItemFields.DamageMult:
                    {
                        int iMult = (int)Item.Property[(byte)MMO.Common.ItemFields.DamageMult];
                        DamageMult = iMult/100.0f;
                    }
                    break;
                default:
                    break;
            }
        }

        void Item_GetDamage(MMO.Client.Unity.Item item, int damage)
        {
            m_uiDamageSpawner.ShowDamage(damage);
        }

        void Item_VisibilityChanged(MMO.Client.Unity.Item item, bool bIsVisible)
        {
            this.gameObject.SetActive(bIsVisible);
        }
        
        /// <summary>
        /// Handles the item's full property set and must run before any movement, aim or HP handler
        /// has an effect. AI names go through LocalizedText.GetText, and player names go through
        /// the game's LocalizeString.
        /// </summary>
        void Item_SetProperty(MMO.Client.Unity.Item item)
        {
            if (Item.IsAi)
            {
                string szNpcName = item.Property[(byte)MMO.Common.ItemFields.Name] as string;
                m_uiView.m_name.text = LocalizedText.GetText(szNpcName);
            }
            else
            {
                m_uiView.m_name.text = Core.Game.Instance.LocalizeString(item.Property[(byte)MMO.Common.ItemFields.Name] as string, false);
            }
            int iCurrTankId = (int)Item.Property[(byte)MMO.Common.ItemFields.VehicleId];

            m_view = Factory.Instance.InstanceTankView(iCurrTankId, this.transform);

            m_viewOffset = m_view.transform.localPosition + new Vector3(0, 0.1f, 0);

            // Set only after the model exists, so Item_Moved, Item_LookingTo and UpdateHpView can
            // rely on m_view and m_uiView.
            m_bInited = true;
            m_vCannonStartLocalPos = m_view.m_cannon.localPosition;
            m_iVehicleId = iCurrTankId;
            if (item.Property.ContainsKey((byte)MMO.Common.ItemFields.Velocity))
            {
                int iMoveSpeed = (int)Item.Property[(byte)MMO.Common.ItemFields.Velocity];
                MoveSpeed = iMoveSpeed;
            }
            if (item.Property.ContainsKey((byte)MMO.Common.ItemFields.DamageMult))
            {
                int iMult = (int)Item.Property[(byte)MMO.Common.ItemFields.DamageMult];
                DamageMult = iMult / 100.0f;
            }
            UpdateHpView();

            // The state machine gets a random period between 0.1 and 0.2. It is ticked from
            // OnLateUpdate, starts in Idle and has Idle, Looking and Attack states.
            if (item.IsAi)
            {
                m_stateMachine = new NpcStateMachine(this, UnityEngine.Random.Range(0.1f,0.2f));

                m_stateMachine.RegisterState(NpcStates.Idle, new NpcIdle(m_stateMachine));
                m_stateMachine.RegisterState(NpcStates.Looking, new NpcLooking(m_stateMachine));
                m_stateMachine.RegisterState(NpcStates.Attack, new NpcAttack(m_stateMachine));
                m_stateMachine.ChangeState(NpcStates.Idle);
            }
        }

        private void Item_Teleported(MMO.Client.Unity.Item item)
        {
            transform.position = item.Position;
            transform.rotation = Quaternion.Euler(0, item.Rotation, 0);
        }

        /// <summary>
        /// Only records the new server snapshot. The actual movement happens on the next OnUpdate
        /// ticks.
        /// </summary>
        private void Item_Moved(MMO.Client.Unity.Item item, ItemMoved moved)
        {
            if (!m_bInited)
                return;
            if(m_bNetMoved != moved.m_bMove)
                m_bNetMoved = moved.m_bMove;
            m_vPosMistake = item.Position - transform.position;
            m_vSvVel = new Vector3(moved.m_fSvVelX, 0, moved.m_fSvVelY);
            m_vTargetPos = Item.Position;
            // Horizontal unit direction from the current position to the new server position.
            Vector3 vTargetPos = Item.Position - transform.position;
            vTargetPos.y = 0;
            vTargetPos.Normalize();

            m_vNewTargetRotation = vTargetPos;
            if (m_view != null)
            {
                m_view.transform.localPosition = m_viewOffset;
            }
        }

        /// <summary>
        /// Jumps straight to the target when it is more than 10 units away. Otherwise it predicts,
        /// for example velocity (4,0,0) with fDt 0.02 and an error of (1,0,0) moves 0.08 + 0.02 =
        /// 0.1 along X.
        /// </summary>
        private void StartMoveInterpolation(float fDt)
        {
            Vector3 vDir = Vector3.forward;
            Vector3 vLDir = m_vTargetPos - transform.position;
            //瞬移
            if(vLDir.magnitude > 10)
                transform.position = m_vTargetPos;
            if (vLDir.magnitude > 0.1f)
            {
                vDir = vLDir;
            }
            
            Vector3 destionation = transform.position + m_vSvVel * fDt + m_vPosMistake * fDt;

            // Height is pinned to 0.25 in both movement modes, so the server Y is ignored.
            destionation = new Vector3(destionation.x, 0.25f, destionation.z);
            
            m_rb.MovePosition(destionation);
        }

        /// <summary>
        /// Within 2 units of the target it stays put. Farther out it moves toward the target at
        /// MoveSpeed, so MoveSpeed 10 with fDt 0.02 covers 0.2 per tick.
        /// </summary>
        private void StopMoveInterpolation(float fDt)
        {
            if (Vector3.Distance(m_vTargetPos, transform.position) < 2f)
            {
                return;
            }
            Vector3 destionation = transform.position + (m_vTargetPos - transform.position).normalized * MoveSpeed * fDt;
            destionation = new Vector3(destionation.x, 0.25f, destionation.z);
            m_rb.MovePosition(destionation);
        }

        /// <summary>
        /// Stores the rotation facing from the item's position to the aimed point. OnUpdate then
        /// turns the cannon toward it step by step.
        /// </summary>
        void Item_LookingTo(MMO.Client.Unity.Item item, Vector3 point)
        {
            if (!m_bInited)
                return;
            m_vTargetLook = Quaternion.LookRotation((point - item.Position).normalized);
        }

        /// <summary>
        /// Death and VehicleKick hide the label and the tank, spawn a ground effect for 5 s and
        /// stop only OnUpdate, so OnLateUpdate still ticks any state machine.
        /// </summary>
        void Item_StateChanged(MMO.Common.EItemStates newState, MMO.Common.EItemStates oldState)
        {
            if (newState == MMO.Common.EItemStates.Death)
            {
                if (m_uiView != null)
                {
                    m_uiView.gameObject.SetActive(false);
                }
                gameObject.SetActive(false);
                
                Factory.Instance.SpawnEffect(m_explosionEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0), 5);
                CancelInvoke("OnUpdate");
            }
            if(newState == MMO.Common.EItemStates.VehicleKick)
            {
                if (m_uiView != null)
                {
                    m_uiView.gameObject.SetActive(false);
                }
                gameObject.SetActive(false);
                
                Factory.Instance.SpawnEffect(m_vehiclekickEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.Euler(90, 0, 0), 5);
                CancelInvoke("OnUpdate");

            }
            // Idle is the respawn path, and it acts only once a model exists. It restores the
            // position, label and HP, attaches a respawn shield for 5 s and restarts OnUpdate.
            if (newState == MMO.Common.EItemStates.Idle)
            {
                if (this.m_view != null)
                {
                    gameObject.SetActive(true);
                    transform.position = Item.Position;
                    if (m_uiView != null)
                    {
                        m_uiView.gameObject.SetActive(true);
                    }
                    UpdateHpView();

                   Transform shield = UnityEngine.Object.Instantiate(Factory.Instance.m_respShieldEffect, transform.position, transform.rotation);
                    shield.parent = transform;
                    EntryPoint.AppEntry.DestroyGameObject(shield.gameObject, 5);
                    
                    InvokeRepeating("OnUpdate", 0.02f, 0.02f);
                }
            }
        }

        /// <summary>
        /// Shows Hp / HpMax as a float fraction, so 30 of 120 gives 0.25. Both fields must already
        /// be present once the view is initialised.
        /// </summary>
        void UpdateHpView()
        {
            if (!m_bInited)
                return;
            int iMaxHp = (int)Item.Property[(byte)MMO.Common.ItemFields.HpMax];
            int iHp = (int)Item.Property[(byte)MMO.Common.ItemFields.Hp];

            m_uiView.SetHpProgress((float)iHp / iMaxHp);
        }

        /// <summary>
        /// These two flags keep repeated stop or continue calls from sending the same request
        /// again. Each call clears the other flag, so the requests alternate.
        /// </summary>
        private bool isSendStop = false;
        private bool isSendMove = false;
        /// <summary>
        /// Sends the Run state change with value 0 for AI tanks only.
        /// </summary>
        public void StopMoveAi()
        {
            if (!Item.IsAi)
                return;

            isSendMove = false;
            if (isSendStop) return;

            isSendStop = true;

            MMO.Client.Unity.Operations.Cl2Sv_ChangeAiState.SendRequest(Item.Game, Item.Id, MMO.Common.Operations.EChangeAiStateType.Run, 0, String.Empty, null);
        }

        /// <summary>
        /// Sends the Run state change with value 1 for AI tanks only.
        /// </summary>
        public void ContinueMoveAi()
        {
            if (!Item.IsAi)
                return;

            isSendStop = false;
            if (isSendMove) return;

            isSendMove = true;

            MMO.Client.Unity.Operations.Cl2Sv_ChangeAiState.SendRequest(Item.Game, Item.Id, MMO.Common.Operations.EChangeAiStateType.Run, 1, String.Empty, null);
        }
    }
}
