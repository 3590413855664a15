using System;
using System.Collections.Generic;

using MMO.Common.Mathv;

namespace MMO.Common.World
{
    /// <summary>
    /// Objects are keyed by byte property ids rather than names.
    /// </summary>
    public interface ISceneObject
    {
        string Type { get; }
        int Id { get; }

        Vec3 Pos { get; }
        Vec3 RotEuler { get; }
        ISceneObject Parent { get; }
        /// <summary>
        /// Only updatable objects are expected to receive OnUpdate calls.
        /// </summary>
        bool Updatable { get; }
        bool Enabled { get; set; }

        // Initialization and updating
        void Init(Dictionary<byte, object> properties);
        void OnUpdate();

        // Properties
        bool IsHaveProperty(byte propertyId);
        /// <summary>
        /// Returns false when the value is not accepted for this id.
        /// </summary>
        bool SetProperty(byte propertyId, object value);
        object GetProperty(byte propertyId);

        SceneObjectSerializeWrapper ToSerialize();
        void FromSerialize(SceneObjectSerializeWrapper wrapper);
    }
}
