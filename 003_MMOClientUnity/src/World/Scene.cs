/*
 * Root component of a level's scene. On Start it registers the first scene-object wrapper of every
 * descendant by id and makes itself the active scene. After that it routes server replication and
 * object events to the registered objects by id, and forwards interactor creation and removal to
 * avatar items. Save renumbers all wrappers and writes the scene as XML; loading from a file or
 * from serialized data is not supported.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using MMO.Common.NetData;
using MMO.Common;
using MMO.Common.World;
using MMO.Client.Unity.World.Rules;
using MMO.Client.Unity.World.Objects;

namespace MMO.Client.Unity.World
{
    public class Scene : MonoBehaviour, IScene
    {
        public string Name
        {
            get
            {
                return Application.loadedLevelName;
            }
        }

        public ISceneObject[] Objects
        {
            get
            {
                // Always null; objects are reached through the id map instead.
                return null;
            }
        }

        public SceneRules m_rules;
        /// <summary>
        /// Rules and RulesImpl return the same field, as interface and as concrete type.
        /// </summary>
        public ISceneRules Rules
        {
            get
            {
                return m_rules;
            }
        }

        public SceneRules RulesImpl
        {
            get
            {
                return m_rules;
            }
        }

        public void Start()
        {
            // Recorded before registration so replication timing counts from scene start.
            m_fSceneStartTime = Time.time;
            // Only children are scanned, not the scene's own transform.
            RegChildsReqursive(transform);
            NetGame.Instance.SetActiveScene(this);
        }

		public void Update()
		{
		}

        public void OnReplicationEvent(SceneObjectReplication data)
        {
            // An id of -1 marks a batch whose byte keys are object ids, so batched objects can
            // only have ids 0 to 255.
            if (data.m_id == -1)
            {
                foreach (byte key in data.m_compaund.Keys)
                {
                    ReplicateObject(key, data.m_compaund[key] as Dictionary<byte, object>);
                }
            }
            else
            {
                ReplicateObject(data.m_id, data.m_properties);
            }
        }

        private void ReplicateObject(int iId, Dictionary<byte, object> props)
        {
            SceneObjectWrapper so = null;
            if (!m_arObjects.TryGetValue(iId, out so))
            {
                // Unknown ids are logged in the editor only and otherwise dropped silently.
                if (Application.isEditor)
                    Debug.LogError("Cant find object with id=" + iId);
                return;
            }

            // Updates in the first five seconds are flagged as replication, e.g. one at 3 s after
            // start is and one at 6 s is not; the flag is cleared after every property is set.
            if (Time.time - m_fSceneStartTime < 5.0f)
                so.InReplication = true;

            foreach (byte key in props.Keys)
            {
                so.SetProperty(key, props[key]);
            }
            so.InReplication = false;
        }

        public void OnSceneObjectEvent(SceneObjectEvent data)
        {
            SceneObjectWrapper soe = null;
            if (!m_arObjects.TryGetValue(data.m_id, out soe))
            {
                if (Application.isEditor)
                    Debug.LogError("Cant find object with id=" + data.m_id);
                return;
            }

            soe.HandleEvent(data.m_eventId, data.m_params);
        }

        public void OnCreateInteractor(CreateInteractor data)
        {
            foreach (string id in data.m_objects.Keys)
            {
                Item item;
                // Only avatars known locally get the interactor, and items without a handler are
                // skipped.
                if (NetGame.Instance.TryGetItem(EItemType.Avatar, id, out item))
                {
                    item.AddInteractor?.Invoke(item, data.m_interactorId, data.m_instanceId);
                }
            }
        }

        public void OnDestroyInteractor(DestroyInteractor data)
        {
            foreach (string id in data.m_arItemsId)
            {
                Item item;
                if (NetGame.Instance.TryGetItem(EItemType.Avatar, id, out item))
                {
                    item.RemoveInteractor?.Invoke(item, data.m_instanceId);
                }
            }
        }

        private Dictionary<int, SceneObjectWrapper> m_arObjects = new Dictionary<int, SceneObjectWrapper>();
        private float m_fSceneStartTime = 0;
        public SceneSerializeWrapper ToSerialize()
        {

            // Without rules no serialization happens and null is returned.
            if (Rules == null)
            {
                if (Application.isEditor)
                    Debug.LogError("Cant find rules object!");
                return null;
            }
            List<ISceneObject> objects=new List<ISceneObject>();
            // Unlike registration, this includes the scene's own GameObject and every wrapper
            // component on each object, in depth-first order.
            FillObjects(transform, objects);

            // All ids are rebuilt before any object is serialized, so references to objects later
            // in the list already carry their new ids; numbering continues from the static
            // counter.
            for (int i = 0; i < objects.Count; ++i)
            {
                ((SceneObjectWrapper)objects[i]).RebuildId();
            }
            SceneSerializeWrapper serializeScene = new SceneSerializeWrapper();
            serializeScene.name=this.Name;
            serializeScene.objects = new List<SceneObjectSerializeWrapper>();
            // Read after the rebuild so it matches the rules object's new id.
            serializeScene.rulesObjectId = ((SceneRules)this.Rules).Id;
            for (int i = 0; i < objects.Count; ++i)
            {
                serializeScene.objects.Add(objects[i].ToSerialize());
            }
            return serializeScene;
        }
        /// <summary>
        /// The client's scenes come with the level; they are not read from a file.
        /// </summary>
        bool IScene.Load(string strFileName)
        {
            throw new NotSupportedException();
        }

        void IScene.FromSerialize(SceneSerializeWrapper wrapper)
        {
            throw new NotSupportedException();
        }

        public bool Save(string strFileName)
        {
            // Serialized before the file is opened, so a scene without rules leaves it untouched.
            SceneSerializeWrapper serializeScene = ToSerialize();
            if (serializeScene == null)
                return false;
            // FileMode.Create overwrites any existing file.
            using (FileStream fileStream = File.Open(strFileName, FileMode.Create))
            {
                if (fileStream != null)
                {
                    // Property values are typed as object and may hold SceneObjectId, so the
                    // serializer must be told about that type.
                    Type[] types = { typeof(SceneObjectId) };
                    XmlSerializer serializer = new XmlSerializer(typeof(SceneSerializeWrapper), types);
                    serializer.Serialize(fileStream, serializeScene);
                    fileStream.Close();
                    return true;
                }
            }
            return false;
        }

        private void RegChildsReqursive(Transform parent)
        {
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);

                var so = child.GetComponent<SceneObjectWrapper>();
                // Only the first wrapper on each child is registered, while recursion continues
                // below every child.
                if (so) AddObject(so);

                RegChildsReqursive(child);
            }
        }

        private void AddObject(SceneObjectWrapper obj)
        {
            // Objects without an id are not registered; a duplicate id replaces the earlier
            // object.
            if (obj.Id == -1) return;
            if (m_arObjects.ContainsKey(obj.Id))
                m_arObjects[obj.Id] = obj;
            else
                m_arObjects.Add(obj.Id, obj);
        }

        private void FillObjects(Transform root, List<ISceneObject> objects)
        {
            // Pre-order: the root's components come before its children's.
            SceneObjectWrapper[] comps = root.GetComponents<SceneObjectWrapper>();
            if (comps != null)
            {
                foreach (var c in comps)
                    objects.Add(c);
            }
            for (int i = 0; i < root.childCount; ++i)
                FillObjects(root.GetChild(i), objects);
        }
    }
}
