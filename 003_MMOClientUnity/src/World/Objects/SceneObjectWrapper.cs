/*
 * Base for every client scene object that mirrors a server-side object. Public fields marked with
 * SynchPropertyAttribute are found by reflection and keyed by their item field byte. Server
 * updates arrive through SetProperty and reach subclasses via OnPropertyChanged, while the Enabled
 * field maps onto GameObject activation and reaches them via OnEnabledChanged. Start registers the
 * object with the game listener, and Id comes lazily from a UniqueId component. ToSerialize writes
 * the object's description, with references to other scene objects replaced by their ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Common.World;
using System.Reflection;
using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public abstract class SceneObjectWrapper : MonoBehaviour, ISceneObject
    {
        private const string Prop_Enabled = "$enabled";


        public string Type { get => GetType().Name; }
        [HideInInspector]
        private int m_id = -1;
        public int Id 
        {
            get
            {
                // -1 means not yet cached; once found, the id stays cached until RebuildId clears
                // it, and it stays -1 while no UniqueId exists.
                if (m_id == -1)
                {
                    var uniqueIdComp = GetComponent<UniqueId>();
                    if (uniqueIdComp != null)
                        m_id = uniqueIdComp.id;
                }
                return m_id;
            }
        }
        public Vec3 Pos { get => new Vec3(transform.position.x,transform.position.y,transform.position.z); }
        public Vec3 RotEuler { get => new Vec3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z); }
        public virtual ISceneObject Parent { 
            get {
                // Null on a root object, which has no parent transform.
                return transform.parent?.GetComponent<SceneObjectWrapper>();
            }
        }
        /// <summary>
        /// Objects marked static in the editor count as not updatable.
        /// </summary>
        public bool Updatable { get => !gameObject.isStatic; }
        public bool Enabled 
        { 
            get
            {
                // False under an inactive parent even when the object's own flag is on.
                return gameObject.activeInHierarchy;
            } 
            set
            {
                if (gameObject == null) return;
                // OnEnabledChanged fires only on a real change of the object's own flag, so
                // repeated values spawn no effects, under an inactive parent too.
                if (gameObject.activeSelf != value)
                {
                    gameObject.SetActive(value);
                    OnEnabledChanged();
                }
            }
        }

        protected Dictionary<byte, FieldInfo> m_syncFields;
        protected virtual Dictionary<byte, FieldInfo> SyncFields
        {
            get
            {
                // Built once per instance on first use.
                if (m_syncFields == null)
                {
                    m_syncFields = new Dictionary<byte, FieldInfo>();
                    // GetFields without flags returns public fields only, so a private field with
                    // the attribute is never synchronised.
                    FieldInfo[] fields = GetType().GetFields();
                    Type atrType = typeof(SynchPropertyAttribute);
                    foreach (FieldInfo f in fields)
                    {
                        if (f.MemberType != MemberTypes.Field)
                            continue;
                        object[] atr = f.GetCustomAttributes(atrType, true);
                        if (atr.Length == 0)
                            continue;
                        SynchPropertyAttribute real_atr=null;
                        foreach (object ob in atr)  {  
                            // Only the exact attribute type counts, not subclasses; with several
                            // matches the last one wins.
                            if(ob.GetType()==atrType)
                                real_atr=(SynchPropertyAttribute)ob;
                        }
                        if (real_atr == null)
                            continue;
                        // Two fields with the same item field make Add throw.
                        m_syncFields.Add((byte)real_atr.m_itemField, f);
                    }

                }
                return m_syncFields;
            }
        }


        /// <summary>
        /// Set by the scene while it applies early replication; subclasses check it to skip
        /// effects.
        /// </summary>
        public bool InReplication { get; set; }

        public void Start()
        {
            InReplication = false;
            // Subclass setup runs before the listener sees the object.
            OnStart();
            NetGame.Instance.GameListener.OnSceneObjectAdded(this);
        }

        public void OnEnable()
        {
            OnObjEnable();
        }
        public void OnDisable()
        {
            OnObjDisable();
        }

        public void OnUpdate()
        {
        }

        public virtual void OnObjEnable()
        {
        }

        public virtual void OnObjDisable()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void Init(Dictionary<byte, object> properties)
        {
        }

        public virtual void HandleEvent(int iEventId, Dictionary<byte, object> param)
        {
        }

        public bool IsHaveProperty(byte itemField)
        {
            return SyncFields.ContainsKey(itemField);
        }

        public bool SetProperty(byte itemField, object value)
        {
            // Enabled needs no synchronised field and always reports success.
            if (itemField == (byte)ItemFields.Enabled)
            {
                Enabled = (bool)value;
                return true;
            }
            else
            {
                FieldInfo fInfo;
                if (!SyncFields.TryGetValue(itemField, out fInfo)) return false;

                // The value must fit the field's type or reflection throws; OnPropertyChanged runs
                // after assignment, so overrides see the new value.
                fInfo.SetValue(this, value);
                OnPropertyChanged(itemField);
                return true;
            }
        }

        protected virtual void OnPropertyChanged(byte itemField)
        {

        }
        public object GetProperty(byte itemField)
        {
            FieldInfo fInfo;
            // Returns null both for an unknown field and for a field holding null.
            if (!SyncFields.TryGetValue(itemField, out fInfo)) return null;

            return fInfo.GetValue(this);
        }

        public void RebuildId()
        {
            // Every existing UniqueId is removed before one new one is added, so the object ends
            // with exactly one.
            if (null != gameObject.GetComponent<UniqueId>())
            {
                var uids = gameObject.GetComponents<UniqueId>();
                foreach (var o in uids) DestroyImmediate(o);
            }
			UniqueId id = gameObject.AddComponent<UniqueId>();
            id.RebuildId();
            // Clearing the cache first makes Id re-read the new component, e.g. a counter at 4
            // gives id 5.
            m_id = -1;
            m_id = this.Id;
        }
        public SceneObjectSerializeWrapper ToSerialize()
        {
            SceneObjectSerializeWrapper wrapper = new SceneObjectSerializeWrapper();
            wrapper.id = this.Id;
            wrapper.enabled = this.Enabled;
            // -1 when there is no parent wrapper, such as on a root object.
            wrapper.parentId = Parent?.Id??-1;
            wrapper.pos = Pos;
            wrapper.rot = RotEuler;
            wrapper.type = Type;
            wrapper.updatable = Updatable;
            wrapper.brothers = new List<int>();
            // Brothers are the other wrappers on the same GameObject, listed by id.
            SceneObjectWrapper[] comps = GetComponents<SceneObjectWrapper>();
            foreach(SceneObjectWrapper so in comps)
            {
                if (so != this)
                    wrapper.brothers.Add(so.Id);
            }
            List<SOPropertyWrapper> properties = new List<SOPropertyWrapper>();
            // Fields are re-scanned here rather than read from SyncFields, with the same
            // public-field and exact-attribute rules.
            FieldInfo[] fields = GetType().GetFields();
            Type atrType = typeof(SynchPropertyAttribute);
            foreach (FieldInfo f in fields)
            {
                if (f.MemberType != MemberTypes.Field)
                    continue;
                object[] atr = f.GetCustomAttributes(atrType, true);
                if (atr.Length == 0)
                    continue;
                SynchPropertyAttribute real_atr = null;
                foreach (object ob in atr)
                {
                    if (ob.GetType() == atrType)
                        real_atr = (SynchPropertyAttribute)ob;
                }
                if (real_atr == null)
                    continue;
                SOPropertyWrapper soprop = new SOPropertyWrapper { name = (byte)real_atr.m_itemField };
                var prop = f.GetValue(this);
                // Any null field, not only an object reference, is written as a SceneObjectId of
                // -1.
                if(prop==null)
                {
                    prop = new SceneObjectId{id=-1};
                }
                soprop.value=prop;
                var referenced=soprop.value as SceneObjectWrapper;
                // References to other scene objects are saved as their ids, so the XML holds ids
                // rather than objects.
                if(referenced!=null)
                    soprop.value = new SceneObjectId{id=referenced.Id};
                properties.Add(soprop);
            }
            wrapper.properties = properties;
            return wrapper;
        }
        void ISceneObject.FromSerialize(SceneObjectSerializeWrapper wrapper)
        {
            throw new NotSupportedException();
        }

        protected virtual void OnEnabledChanged()
        {
        }
  }
}
