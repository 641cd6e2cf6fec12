namespace Assets.Scripts.Player
{
    /// <summary>
    /// The three lanes of the road, seen in the running direction.
    /// </summary>
    public enum PlayerLine
    {
        Left,
        Middle,
        Right
    }
}
