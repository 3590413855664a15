/*
 * Turns indexes, names and static-data entries into prefab instances, pooled bullets and effects,
 * sprites and colors, all drawn from arrays filled on a single asset. The Instance getter loads
 * that asset from Resources, or creates an empty one, and calls Init once to build the name map
 * and the two object pools that the other methods rely on. Bullets and effects go through the
 * pools, while interactors, drops, tanks and named objects are instantiated directly. Sprite
 * lookups scan the arrays by name or id, and only vehicle sprites are cached. Cleanup swaps both
 * pools for fresh ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LevelObjects;
using MMO.Client.Unity.World;
using StaticData;
using UI.Hangar.Equipment;

namespace LevelObjects {
	public class Factory : ScriptableObject, IPoolObjectsFactory {
		/// <summary>
		/// Named prefabs read once by Init into m_arName2Obj, which InstanceObject then uses for
		/// lookups.
		/// </summary>
		public ObjectInfo[] m_arObjects;
		
		public Sprite[] m_weaponSprites;
		
		public Transform[] m_bullets;
		
		public InteractorView[] m_interactors;
		
		public TankView[] m_tanks;
		
		public DropView[] m_drops;

        public AudioClip m_audioButton;

        public Transform m_respShieldEffect;
        
        public Sprite[] m_vehicleSprites;
        public Sprite[] m_vehicleClassSprites;
        
        public Sprite[] m_equipmentSprites;
        public Sprite[] m_equipmentChestSprites;
        public EquipmentColor[] m_equipmentBackgroundColors;

        public SpriteDict[] m_stocksSprites;

        /// <summary>
        /// Keyed by ObjectInfo.m_strName; on duplicate names the first entry is kept.
        /// </summary>
        private Dictionary<string, ObjectInfo> m_arName2Obj = new Dictionary<string, ObjectInfo>();

        /// <summary>
        /// Maps a lowercase vehicle name to its sprite and is filled by GetVehicleSprite. Only hits
        /// are stored, so a name with no sprite rescans the array on every call.
        /// </summary>
        private readonly Dictionary<string, Sprite> m_vehicleSpritesDictionary = new Dictionary<string, Sprite>();

		private Utils.ObjectsPool m_effectsPool = null;

		private Utils.ObjectsPool m_bulletsPool = null;

        private Dictionary<string, EquipmentType> m_equipmentTypeMapper = null;
        /// <summary>
        /// Built on first use. Keys are exact lowercase strings, and an unknown type string makes
        /// the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, EquipmentType> EquipmentTypeMapper {
            get {
                if (m_equipmentTypeMapper == null) {
                    m_equipmentTypeMapper = new Dictionary<string, EquipmentType> {
                        {"ammo", EquipmentType.AMMO },
                        {"bonus", EquipmentType.BONUS },
                        {"special", EquipmentType.SPECIAL}
                    };
                }
                return m_equipmentTypeMapper;
            }
        }

		private static Factory s_factory = null;

		public static Factory Instance {
			get {
				// The asset lookup and Init happen only on the first access; later calls return
				// the cached instance.
				if( s_factory == null ) {
                    s_factory = Resources.Load("ObjectsFactory") as Factory;
                    if( s_factory == null ) {
	                    s_factory = ScriptableObject.CreateInstance<Factory>();
                    }

                    // Init must run before any pool or name lookup, which is why it is called here
                    // rather than left to callers.
                    s_factory.Init();
				}

				return s_factory;
			}
		}

		protected void Init() {
			m_effectsPool = new Utils.ObjectsPool( null );
			m_bulletsPool = new Utils.ObjectsPool( null );

			foreach( ObjectInfo oi in m_arObjects ) {
				// A duplicate name is logged and skipped, so the earlier entry stays in the map.
				if( m_arName2Obj.ContainsKey( oi.m_strName ) ) {
					Debug.LogError("Dublicate object name! - " + oi.m_strName );
					continue;
				}

				m_arName2Obj.Add( oi.m_strName, oi );
			}
		}

        /// <summary>
        /// Existing pools get Cleanup called first and are then replaced, so the factory can still
        /// spawn bullets and effects afterwards.
        /// </summary>
        public void Cleanup() {

            if (m_effectsPool != null)
                m_effectsPool.Cleanup();

            if (m_bulletsPool != null)
                m_bulletsPool.Cleanup();

            m_effectsPool = new Utils.ObjectsPool(null);
            m_bulletsPool = new Utils.ObjectsPool(null);
        }
		
		/// <summary>
		/// No bounds check here; the id must be a valid index into m_weaponSprites.
		/// </summary>
		public Sprite GetWeaponSprite( int iWeaponId ) {
			return m_weaponSprites[ iWeaponId ];
		}

        /// <summary>
        /// Debug aid that logs the bullet pool's ObjectsUsed count, then walks every pooled entry
        /// and logs any that are null or lack an ItemView. It changes no state.
        /// </summary>
        public void DumpPoolInfo() {
            Debug.Log("Count:" + m_bulletsPool.ObjectsUsed);

            foreach( string name in m_bulletsPool.Pool.Keys ) {
                foreach( Utils.ObjectInPool oop in m_bulletsPool.Pool[name] ) {
                    if( oop == null ) {
                        Debug.Log( "NULLABLE OBJECT FOUND!" );
                        continue;
                    }

                    ItemView iv = oop.GetComponent<ItemView>();

                    if( iv == null ) {
                        Debug.Log( "LevelObjects.ItemView = null OBJECT FOUND!" );
                        continue;
                    }
                }
            }
        }

		public InteractorView InstanceInteractor( int iInteratorId, int iInstanceId, Transform parent ) {
            // An id at or past the array length, or an empty slot, yields null and spawns nothing.
            if( m_interactors.Length <= iInteratorId || m_interactors[ iInteratorId ] == null ) {
				return null;
			}

            // Any child of parent that already shows this interactor id is handed to AppEntry for
            // destruction before the new view is made.
            for( int ii = 0, iLim = parent.childCount; ii < iLim; ++ii ) {
                InteractorView iView = parent.GetChild( ii ).GetComponent<InteractorView>();

                if( iView != null && iView.InteractorId == iInteratorId ) {
                    EntryPoint.AppEntry.DestroyGameObject( iView.gameObject );
                }
            }
			
			// The view is spawned at the parent's world pose and then parented. Setting
			// transform.parent keeps the world pose, so the view ends up on the parent's origin.
			InteractorView v = Object.Instantiate( m_interactors[ iInteratorId ], parent.position, parent.rotation );
			
			v.transform.parent = parent;
			v.InstanceId = iInstanceId;
			v.InteractorId = iInteratorId;

			return v;
		}

		public Transform InstanceBullet( int iBulletId, Vector3 vPos ) {
            return InstanceBullet( iBulletId, vPos, Quaternion.identity );
		}

		public Transform InstanceDrop( int iDropId, Vector3 vPos ) {
            // Drops are not pooled, and the id is not range-checked.
            MonoBehaviour mb = Object.Instantiate( m_drops[ iDropId ], vPos, Quaternion.identity );

            return mb.GetComponent<Transform>();
		}

		public Transform InstanceBullet( int iBulletId, Vector3 vPos, Quaternion qRol ) {
            // Each bullet prefab must carry an ObjectInPool component, because that component is
            // what the pool receives as the template.
            return m_bulletsPool.Instantiate( m_bullets[ iBulletId ].GetComponent<Utils.ObjectInPool>(), vPos, qRol ).transform;
		}

		public Transform InstanceObject( string strName, Vector3 vPos ) {
            return InstanceObject( strName, vPos, Quaternion.identity );
		}

		public Transform InstanceObject( string strName, Vector3 vPos, Quaternion qRol ) {
			// The dictionary indexer throws KeyNotFoundException for a name that is not in the
			// map.
			ObjectInfo oi = m_arName2Obj[ strName ];

            return Object.Instantiate( oi.m_prefab, vPos, qRol );
		}
		
		public Utils.ObjectInPool SpawnEffect( string strPrefabName, Transform where ) {
            // Comparing squared distance against 80*80 avoids a square root. For example, an
            // effect 90 units away gives 8100 > 6400, so null is returned and callers must handle
            // that.
            if (Vector3.SqrMagnitude(@where.position - Core.Game.Instance.LocalPlayerPos) > 80*80)
                return null;
            Utils.ObjectInPool t = m_effectsPool.Instantiate( strPrefabName, where );

            ParticleSystem[] particles = t.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particle in particles)
            {
                // Every ParticleSystem under the spawned object is started explicitly.
                particle.Play();
            }

            return t;
		}
		
		public Utils.ObjectInPool SpawnEffect( Transform prefab, Transform where ) {
            if (Vector3.SqrMagnitude(@where.position - Core.Game.Instance.LocalPlayerPos) > 80 * 80)
                return null;
            Utils.ObjectInPool t = m_effectsPool.Instantiate(prefab.GetComponent<Utils.ObjectInPool>(), where);

            ParticleSystem[] particles = t.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particle in particles)
            {
                particle.Play();
            }


            return t;
		}

		public Utils.ObjectInPool SpawnEffect( Transform prefab, Vector3 vPos, Quaternion qRol, float fNotUseTime ) {
            if (Vector3.SqrMagnitude(vPos - Core.Game.Instance.LocalPlayerPos) > 80 * 80)
                return null;
            Utils.ObjectInPool oop = m_effectsPool.Instantiate(prefab.GetComponent<Utils.ObjectInPool>(), vPos, qRol);

            ParticleSystem[] particles = oop.GetComponentsInChildren<ParticleSystem>();

            foreach( ParticleSystem particle in particles ) {
                particle.Play();
            }

			// SetNoUse is called only for a positive time; zero or a negative value skips it.
			if( fNotUseTime > 0 ) {
				oop.SetNoUse( fNotUseTime );
			}

            return oop;
		}

        public TankView InstanceTankView( int iId, Transform parent ) {
            TankView prefab = null;
            // An out-of-range id or an empty slot falls back to entry 0. For example, id 7 with
            // five prefabs spawns m_tanks[0].
            if( m_tanks.Length <= iId ) {
                prefab = m_tanks[ 0 ];
            } else if( m_tanks[ iId ] == null ) {
                prefab = m_tanks[ 0 ];
            } else {
                prefab = m_tanks[ iId ];
            }

            TankView tank = Object.Instantiate( prefab, parent.position, parent.rotation );

            
            tank.transform.parent = parent;
            // Resetting the local pose places the tank exactly on the parent's origin with its
            // rotation.
            tank.transform.localPosition = Vector3.zero;
            tank.transform.localRotation = Quaternion.identity;

            return tank;
        }

        public Sprite GetVehicleSprite(StaticData.vehicle vehicle)
        {
            // Lowercasing both sides makes the match case-insensitive, so "T34" finds a sprite
            // named "t34".
            var vehicleName = vehicle.name.Value.ToLower();
            if (m_vehicleSpritesDictionary.ContainsKey(vehicleName))
            {
                return m_vehicleSpritesDictionary[vehicleName];
            }
            // Null slots in the array are skipped, and the first name match wins.
            var sprite = m_vehicleSprites.FirstOrDefault(v =>
            {
                if (v == null)
                    return false;
                return v.name.ToLower() == vehicleName;
            });
            if (sprite != null)
            {
                m_vehicleSpritesDictionary.Add(vehicleName, sprite);
                return sprite;
            }

            return null;
        }
        
        public Sprite GetVehicleClassSprite(StaticData.vehicle vehicle) {
            // The comparison is exact and case-sensitive against vehicle_class. The result is null
            // when nothing matches.
            return m_vehicleClassSprites.FirstOrDefault(v => v.name == vehicle.vehicle_class.Value);
            
        }
        
        public Sprite GetStockSprite(int sid) {
            // Returns the sprite of the first entry whose id equals sid.
            return m_stocksSprites.FirstOrDefault(v => v.id == sid).sprite;
        }

        public Sprite GetEquipmentSprite(StaticData.equipment_entry equipment) {
            return GetEquipmentSprite(equipment.id.Value);
        }

		public Sprite GetEquipmentSprite( int equipmentId ) {
			// Ids past the end return null instead of throwing.
			if( equipmentId >= m_equipmentSprites.Length ) {
				return null;
			}

            return m_equipmentSprites[equipmentId];
		}

        public EquipmentType GetEquipmentType(StaticData.equipment_entry equipment) {
            // The type string is used untrimmed here, while GetEquipmentBackgroundColor trims it,
            // so it must match a key exactly.
            return EquipmentTypeMapper[equipment.type.Value];
        }

        public Color GetEquipmentBackgroundColor(StaticData.equipment_entry equipment) {
            return GetEquipmentBackgroundColor(EquipmentTypeMapper[equipment.type.Value.Trim()]);
        }

        public Sprite GetEquipmentChestSprite(StaticData.equipment_entry equipment) {
            // The icon value is matched against the sprite's asset name, and null is returned when
            // none matches.
            return m_equipmentChestSprites.FirstOrDefault(sprite => sprite.name == equipment.icon.Value);
        }

        public Color GetEquipmentBackgroundColor(EquipmentType equipmentType) {
            // White is returned when the array is null or empty, or when no entry has this type;
            // otherwise the first matching entry's color is used.
            var defaultColor = Color.white;
            if (m_equipmentBackgroundColors == null) {
                return defaultColor;
            }
            if (m_equipmentBackgroundColors.Length == 0) {
                return defaultColor;
            }
            foreach (EquipmentColor keyColorPair in m_equipmentBackgroundColors) {
                if (keyColorPair.m_type == equipmentType) {
                    return keyColorPair.m_color;
                }
            }
            return defaultColor;
        }
	}
}
