/*
 * Maps a track direction to a unit vector on the ground: directions that run forward give +z,
 * rightward ones give +x and leftward ones give -x.
 */
using UnityEngine;
namespace Assets.Scripts.World
{
    public static class Extensions
    {
        public static Direction Direction;

        public static Vector3 GetForward(this Direction direction)
        {
            switch (direction)
            {
                case Direction.Forward:
                case Direction.LeftToForward:
                case Direction.RightToForward:
                    return new Vector3(0, 0, 1);
                case Direction.ForwardToRight:
                case Direction.RightHorizontal:
                    return new Vector3(1, 0, 0);
                case Direction.ForwardToLeft:
                case Direction.LeftHorizontal:
                    return new Vector3(-1, 0, 0);
                default:
                    break;
            }

            // Any other value, such as a climb, falls back to +z.
            return new Vector3(0, 0, 1);
        }

    }
}
