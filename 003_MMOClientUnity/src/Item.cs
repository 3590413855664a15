/*
 * Mirrors one server-side item on the client. Teleport and Move set its position.
 * OnSetPropertiesFromSv replaces the whole property table, and OnChangePropertiesFromSv merges
 * changed fields. Each of these raises the matching event, so attached views can follow.
 * Visibility comes from the set of interest areas that show the item, and PropertyRevision keeps
 * the last revision received, which GetProperties sends back. Typed accessors read the table with
 * defaults, so a missing or differently typed property returns the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MMO.Common;
using MMO.Common.NetData;

namespace MMO.Client.Unity
{
    /// <summary>
    /// The client's copy of an item of the game server's world: its properties (keyed by
    /// ItemFields), position, and the interest areas in which the client sees it. Changes that come
    /// from the server are passed on to the views through the events below; the Request methods
    /// ask the server for a change.
    /// </summary>
    public class Item
    {
        public Action<Item, int, int> AddInteractor;
        public Action<Item, int> RemoveInteractor;
        public Action<Item, int> OnGetDamage;

        public event Action<Item, ItemMoved> Moved;
        public event Action<Item, Vector3> LookingTo;
        public event Action<EItemStates, EItemStates> StateChanged;
        public event Action<Item> Teleported;
        public event Action<Item> SetProperty;
        public event Action<Item, bool> VisibilityChanged;
        public event Action<Item, ItemFields, object> PropertyChanged;
        public event Action<Item> OnDestroy;

        /// <summary>
        /// Subscribed areas and visible areas are kept apart; only the visible set decides
        /// IsVisible.
        /// </summary>
        private readonly HashSet<byte> m_subscribedAreas = new HashSet<byte>();
        private readonly HashSet<byte> m_visibleAreas = new HashSet<byte>();

        public Item(string id, EItemType type, NetGame game)
        {
            Id = id;
            Type = type;
            Game = game;
            Property = new Dictionary<byte, object>();
            // -1 means no properties have been received yet.
            PropertyRevision = -1;
        }

        public string Id { get; private set; }
        public EItemType Type { get; private set; }
        public NetGame Game { get; private set; }
        public bool IsDestroyed { get; set; }
        public virtual bool IsMine { get { return false; } }
        public Dictionary<byte, object> Property { get; private set; }
        public int PropertyRevision { get; private set; }
        public Vector3 Position { get; private set; }
        public float Rotation { get; private set; }
        public bool IsVisible { get { return m_visibleAreas.Count > 0; } }

        public bool IsAi { get { return GetProperty(ItemFields.Ai, false); } }
        public int Team { get { return GetProperty(ItemFields.Team, 0); } }
        public string Name { get { return GetProperty(ItemFields.Name, string.Empty); } }
        public int Xp { get { return GetProperty(ItemFields.Xp, 0); } }
        /// <summary>
        /// Per mille of a weapon's cooldown.
        /// </summary>
        public int AttackSpeed { get { return GetProperty(ItemFields.AttackCooldown, 1000); } }

        protected T GetProperty<T>(ItemFields field, T defaultValue)
        {
            object value;
            // The stored object must already be of type T. For example, a Team stored as a byte
            // does not match int, so Team would return 0.
            if (Property.TryGetValue((byte)field, out value) && value is T)
                return (T)value;
            return defaultValue;
        }

        public void AddSubscribedInterestArea(byte areaId)
        {
            m_subscribedAreas.Add(areaId);
        }

        public bool RemoveSubscribedInterestArea(byte areaId)
        {
            return m_subscribedAreas.Remove(areaId);
        }

        public void AddVisibleInterestArea(byte areaId)
        {
            // VisibilityChanged fires only when the count goes from 0 to 1; adding an area already
            // held changes nothing.
            if (m_visibleAreas.Add(areaId) && m_visibleAreas.Count == 1 && VisibilityChanged != null)
                VisibilityChanged(this, true);
        }

        public void RemoveVisibleInterestArea(byte areaId)
        {
            // Fires only when the last visible area is removed; removing an unknown area changes
            // nothing.
            if (m_visibleAreas.Remove(areaId) && m_visibleAreas.Count == 0 && VisibilityChanged != null)
                VisibilityChanged(this, false);
        }

        /// <summary>
        /// Asks for the properties newer than the ones held; they come back as an ItemProperties
        /// event.
        /// </summary>
        public void GetProperties()
        {
            Operations.GetProperties.SendRequest(Game, this, PropertyRevision);
        }

        public void Teleport(Vector3 pos, float rotation)
        {
            Position = pos;
            Rotation = rotation;
            if (Teleported != null)
                Teleported(this);
        }

        public void Move(ItemMoved data)
        {
            // Only the target position is stored, and Rotation keeps the last Teleport value;
            // listeners get the full move data.
            Position = new Vector3(data.m_fTargetPosX, data.m_fTargetPosY, data.m_fTargetPosZ);
            if (Moved != null)
                Moved(this, data);
        }

        public void LookTo(Vector3 point)
        {
            if (LookingTo != null)
                LookingTo(this, point);
        }

        public void OnChangeState(EItemStates newState, EItemStates oldState)
        {
            if (StateChanged != null)
                StateChanged(newState, oldState);
        }

        public void OnSetPropertiesFromSv(Dictionary<byte, object> properties, int revision)
        {
            // A null table becomes an empty one, so GetProperty and later merges keep working.
            Property = properties ?? new Dictionary<byte, object>();
            PropertyRevision = revision;
            if (SetProperty != null)
                SetProperty(this);
        }

        public void OnChangePropertiesFromSv(Dictionary<byte, object> newValues, int revision)
        {
            // The revision is taken before merging; each field is stored first and then raises its
            // own PropertyChanged, so a listener sees the table with that field already updated.
            PropertyRevision = revision;
            foreach (var pair in newValues)
            {
                Property[pair.Key] = pair.Value;
                if (PropertyChanged != null)
                    PropertyChanged(this, (ItemFields)pair.Key, pair.Value);
            }
        }

        public virtual void Destroy()
        {
            // Marked destroyed before the listeners run, so they already see IsDestroyed true.
            IsDestroyed = true;
            if (OnDestroy != null)
                OnDestroy(this);
        }

        /// <summary>
        /// Asks the server to move the item toward target, with the control axes in x and y.
        /// </summary>
        public void RequestMove(Vector3 target, Vector3 controlAxis, bool move)
        {
            Operations.Move.SendRequest(Game, this, target, controlAxis, move);
        }

        public void RequestLookToPoint(Vector3 point)
        {
            Operations.LookToPoint.SendRequest(Game, this, point);
        }
    }
}
