/*
 * Base rules object: a scene object whose game-end hook does nothing unless a subclass overrides
 * it.
 */
using MMO.Common;
using MMO.Client.Unity.World.Objects;
using MMO.Common.World;
using MMO.Common.NetData;

namespace MMO.Client.Unity.World.Rules
{
    public class SceneRules : SceneObjectWrapper, ISceneRules
    {
        public virtual void OnGameEnd(GameEnd data) { }
    }
}
