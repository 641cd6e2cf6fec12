namespace Assets.Scripts.World
{
    /// <summary>
    /// Kind of a road piece; the first twenty, up to ForwardUp, follow the tile prefab order of
    /// WorldManager.GetPrefabIndex.
    /// </summary>
    public enum Direction
    {
        Forward = 0,
        ForwardToLeft,
        ForwardToRight,
        LeftHorizontal,
        RightHorizontal,
        LeftToForward,
        RightToForward,
        Finish,
        ShortForwardLeft,
        ShortForwardRight,
        ShortForwardCenter,
        ShortRightHorizontalLeft,
        ShortRightHorizontalRight,
        ShortRightHorizontalCenter,
        ShortLeftHorizontalLeft,
        ShortLeftHorizontalRight,
        ShortLeftHorizontalCenter,
        LeftHorizontalUp,
        RightHorizontalUp,
        ForwardUp,
        LeftUp,
        RightUp
    }
}
