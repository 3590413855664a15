using System.Collections.Generic;
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    /// <summary>
    /// The rules object of a scene.
    /// </summary>
    public interface ISceneRules
    {
    }

    /// <summary>
    /// A whole scene as it is written to a file: its objects and the id of its rules object.
    /// </summary>
    public class SceneSerializeWrapper
    {
        public string name;
        public List<SceneObjectSerializeWrapper> objects;
        public int rulesObjectId;
    }

    public class SceneObjectSerializeWrapper
    {
        public int id;
        public bool enabled;
        public int parentId;
        public Vec3 pos;
        public Vec3 rot;
        public string type;
        public bool updatable;
        public List<int> brothers;
        public List<SOPropertyWrapper> properties;
    }

    /// <summary>
    /// One synchronized property: its ItemFields key and value.
    /// </summary>
    public class SOPropertyWrapper
    {
        public byte name;
        public object value;
    }

    /// <summary>
    /// A reference to another scene object, written by its id.
    /// </summary>
    public class SceneObjectId
    {
        public int id;
    }
}
