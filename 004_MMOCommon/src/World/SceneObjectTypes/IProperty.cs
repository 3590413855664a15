/*
 * Defines activation rules and a property contract whose value is passed as object.
 */
namespace MMO.Common.World.SceneObjectTypes
{
    public enum EActivationRule
    {
        ANY,
        PLAYERS
    }

    public interface IProperty
    {
        void SetValue(object value);
    }
}
