/*
 * Contract for a named scene holding objects and rules, loadable from a file, advanced through
 * Update, and convertible to and from a serialization wrapper.
 */
namespace MMO.Common.World
{
    public interface IScene
    {
        string Name { get; }
        ISceneObject[] Objects { get; }
        ISceneRules Rules { get; }

        // World loading and updates
        bool Load(string strFileName);
        void Update();

        SceneSerializeWrapper ToSerialize();
        void FromSerialize(SceneSerializeWrapper wrapper);
    }
}
