namespace UI.Animations
{
    /// <summary>
    /// An element of a panel that shows and hides itself with its own animation.
    /// </summary>
    public interface IElementTrasition
    {
        void FadeIn();

        void FadeOut();
    }
}
