namespace Assets.Scripts.UI
{
    /// <summary>
    /// Receives the swipes that SimpleDirectionGestureController recognises.
    /// </summary>
    public interface IDirectionListener
    {
        void onLeft();
        void onRight();
        void onUp();
        void onDown();
    }
}
