using System;

namespace MMO.Common.World.SceneObjectTypes
{
    /// <summary>
    /// Marks a scene object's field as the property that the server replicates under the given key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SynchPropertyAttribute : Attribute
    {
        public readonly ItemFields m_itemField;

        public SynchPropertyAttribute(ItemFields itemField)
        {
            m_itemField = itemField;
        }
    }
}
