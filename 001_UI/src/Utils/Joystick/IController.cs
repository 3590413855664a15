namespace Utils.Joystick
{
    /// <summary>
    /// Turns the player's input into the local tank's movement, aim and fire, once per frame.
    /// </summary>
    public interface IController
    {
        void OnUpdate(LevelObjects.Player player);
    }
}
