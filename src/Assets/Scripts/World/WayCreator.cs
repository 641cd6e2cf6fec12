/*
 * Builds a level's route as a list of Direction values. Generate opens with four Forward steps. It
 * then runs levelLength iterations, each appending the current direction and asking that
 * direction's handler to draw the next one, and finally appends a closing sequence that ends with
 * Finish. The handlers form a random state machine over a straight mode and a horizontal mode,
 * sharing _direction and two run counters that limit how long each mode lasts and when a climb may
 * appear. Draws come from Common.Utility.GetRandom, and each handler tests results 0 to n-1 for
 * its argument n. The counters are instance fields that Generate does not clear, so repeated calls
 * on one instance start from the previous call's counts.
 */
using System.Collections.Generic;

namespace Assets.Scripts.World
{
    public class WayCreator
    {
        /// <summary>
        /// Steps taken in straight mode since the last turn or climb. Forward and ForwardUp allow a
        /// turn only above FORWARD_MIN and force one at FORWARD_MAX, and a climb needs more than
        /// FORWARD_MIN_BEFORE_UP.
        /// </summary>
        private int countForward = 0;
        /// <summary>
        /// Steps taken in horizontal mode since the last climb or return to straight mode; the
        /// horizontal handlers use HORIZONTAL_MIN - 1, which is 2, as their climb threshold.
        /// </summary>
        private int countHorizontal = 0;
        /// <summary>
        /// The MIN limits are compared with &gt;, so a turn or exit first becomes possible at a
        /// count of 4; the MAX limits use &gt;=, so a count of 7 forces it.
        /// </summary>
        private const int FORWARD_MAX = 7;
        private const int HORIZONTAL_MAX = 7;
        private const int FORWARD_MIN = 3;
        private const int HORIZONTAL_MIN = 3;
        private const int FORWARD_MIN_BEFORE_UP = 2;
        /// <summary>
        /// The direction the next loop iteration appends; each handler sets it from its draw.
        /// </summary>
        private Direction _direction;

        public WayCreator()
        {
        }

        /// <summary>
        /// Returns 4 + max(levelLength, 0) entries plus a tail of 2 to 4. Example: with levelLength
        /// 3, the loop may append Forward, ShortForwardLeft and ShortForwardCenter after the four
        /// lead-in Forwards, and the tail adds Forward and Finish, for 9 entries. A zero or
        /// negative levelLength skips the loop and yields six entries ending Forward, Finish.
        /// </summary>
        public List<Direction> Generate(int levelLength)
        {
            // The four lead-in Forward entries are not counted in countForward.
            List<Direction> ways = new List<Direction> { Direction.Forward, Direction.Forward, Direction.Forward, Direction.Forward };
            // Each call starts from Forward, wherever the previous call ended.
            _direction = Direction.Forward;
            for (int i = 0; i < levelLength; i++)
            {
                // Appending before the switch means the direction drawn in the final iteration is
                // never appended; the tail switch below works from the last appended entry
                // instead.
                ways.Add(_direction);
                switch (_direction)
                {
                    case Direction.Forward:
                        {
                            Forward();
                            break;
                        }
                    case Direction.ForwardUp:
                        {
                            ForwardUp();
                            break;
                        }
                    case Direction.ShortForwardLeft:
                        {
                            ShortForwardLeft();
                            break;
                        }

                    case Direction.ShortForwardRight:
                        {
                            ShortForwardRight();
                            break;
                        }

                    case Direction.ShortForwardCenter:
                        {
                            ShortForwardCenter();
                            break;
                        }

                    case Direction.ForwardToRight:
                        {
                            ForwardToRight();
                            break;
                        }
                    case Direction.ForwardToLeft:
                        {
                            ForwardToLeft();
                            break;
                        }
                    case Direction.LeftToForward:
                        {
                            LeftToForward();
                            break;
                        }

                    case Direction.RightToForward:
                        {
                            RightToForward();
                            break;
                        }

                    case Direction.LeftHorizontal:
                        {
                            LeftHorizontal();
                            break;
                        }
                    case Direction.LeftHorizontalUp:
                        {
                            LeftHorizontalUp();
                            break;
                        }

                    case Direction.RightHorizontal:
                        {
                            RightHorizontal();
                            break;
                        }
                    case Direction.RightHorizontalUp:
                        {
                            RightHorizontalUp();
                            break;
                        }
                    // Both short left variants share one handler, so the next draw does not depend
                    // on which of the two was placed.
                    case Direction.ShortLeftHorizontalLeft:
                    case Direction.ShortLeftHorizontalRight:
                        {
                            ShortLeftHorizontal();
                            break;
                        }
                    case Direction.ShortRightHorizontalLeft:
                    case Direction.ShortRightHorizontalRight:
                        {
                            ShortRightHorizontal();
                            break;
                        }
                    case Direction.ShortLeftHorizontalCenter:
                        {
                            ShortLeftHorizontalCenter();
                            break;
                        }

                    case Direction.ShortRightHorizontalCenter:
                        {
                            ShortRightHorizontalCenter();
                            break;
                        }
                }
            }
            // Closes the route so that it returns to straight mode and ends with Finish. Straight
            // endings add Forward, short sidesteps first add their Center piece, and horizontal
            // endings add the matching ToForward transition. There is no default, so a last entry
            // outside these cases gets no Finish.
            switch (ways[ways.Count - 1])
            {
                case Direction.Forward:
                case Direction.LeftToForward:
                case Direction.RightToForward:
                case Direction.ForwardUp:
                    {
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;

                    }

                case Direction.ShortForwardLeft:
                case Direction.ShortForwardRight:
                    {
                        ways.Add(Direction.ShortForwardCenter);
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }

                case Direction.ShortForwardCenter:
                    {
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }

                case Direction.ShortRightHorizontalCenter:
                    {
                        ways.Add(Direction.RightToForward);
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }

                case Direction.ShortLeftHorizontalCenter:
                    {
                        ways.Add(Direction.LeftToForward);
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }
                // These horizontal endings add no Forward after the ToForward piece, unlike the
                // short horizontal endings below.
                case Direction.ForwardToLeft:
                case Direction.LeftHorizontal:
                case Direction.LeftHorizontalUp:
                    {
                        ways.Add(Direction.LeftToForward);
                        ways.Add(Direction.Finish);
                        break;
                    }
                case Direction.ForwardToRight:
                case Direction.RightHorizontal:
                case Direction.RightHorizontalUp:
                    {
                        ways.Add(Direction.RightToForward);
                        ways.Add(Direction.Finish);
                        break;
                    }

                case Direction.ShortRightHorizontalLeft:
                case Direction.ShortRightHorizontalRight:
                    {
                        ways.Add(Direction.ShortRightHorizontalCenter);
                        ways.Add(Direction.RightToForward);
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }

                case Direction.ShortLeftHorizontalLeft:
                case Direction.ShortLeftHorizontalRight:
                    {
                        ways.Add(Direction.ShortLeftHorizontalCenter);
                        ways.Add(Direction.LeftToForward);
                        ways.Add(Direction.Forward);
                        ways.Add(Direction.Finish);
                        break;
                    }
            }
            return ways;
        }

        /// <summary>
        /// Straight-mode handler. A first two-way draw decides a turn only when countForward is
        /// above 3: a result of 0 or a count of 7 or more clears the counter and turns left or
        /// right with even odds. Otherwise a four-way draw picks a short left or right sidestep,
        /// Forward, or a climb. Example: with countForward 5 and a first draw of 1 the code falls
        /// through; a second draw of 3 with 5 &gt; 2 gives ForwardUp and clears the counter.
        /// </summary>
        private void Forward()
        {
            int rand = Common.Utility.GetRandom(2);
            if (countForward > FORWARD_MIN)
            {
                if (rand == 0 || countForward >= FORWARD_MAX)
                {
                    countForward = 0;
                    if (Common.Utility.GetRandom(2) == 0)
                    {
                        _direction = Direction.ForwardToLeft;
                    }
                    else
                    {
                        _direction = Direction.ForwardToRight;
                    }
                    return;
                }
            }
            // A fresh draw, so the result of the turn test has no bearing on this choice.
            rand = Common.Utility.GetRandom(4);
            if (rand == 0)
            {
                _direction = Direction.ShortForwardLeft;
            }
            if (rand == 1)
            {
                _direction = Direction.ShortForwardRight;
            }
            if (rand == 2)
            {
                _direction = Direction.Forward;
            }
            if (rand == 3)
            {
                // A climb needs at least three straight steps; with fewer, result 3 falls back to
                // Forward and counts as one step.
                if (countForward > FORWARD_MIN_BEFORE_UP)
                {
                    _direction = Direction.ForwardUp;
                    countForward = 0;
                    // Returns before the increment so the count after a climb stays 0.
                    return;
                }
                else
                {
                    _direction = Direction.Forward;
                }
            }
            countForward++;
        }

        /// <summary>
        /// Same turn test as Forward, but the fallback draw has three outcomes and no ForwardUp, so
        /// two climbs never follow each other. Every shown path that selects ForwardUp clears
        /// countForward first, so here the turn test sees 0 and the step always ends with the
        /// three-way draw and a count of 1.
        /// </summary>
        private void ForwardUp()
        {
            int rand = Common.Utility.GetRandom(2);
            if (countForward > FORWARD_MIN)
            {
                if (rand == 0 || countForward >= FORWARD_MAX)
                {
                    countForward = 0;
                    if (Common.Utility.GetRandom(2) == 0)
                    {
                        _direction = Direction.ForwardToLeft;
                    }
                    else
                    {
                        _direction = Direction.ForwardToRight;
                    }
                    return;
                }
            }
            rand = Common.Utility.GetRandom(3);
            if (rand == 0)
            {
                _direction = Direction.ShortForwardLeft;
            }
            if (rand == 1)
            {
                _direction = Direction.ShortForwardRight;
            }
            if (rand == 2)
            {
                _direction = Direction.Forward;
            }
            countForward++;
        }

        /// <summary>
        /// Follows a sidestep and draws evenly between Forward and a climb; the climb still needs
        /// countForward above 2, or it becomes Forward.
        /// </summary>
        private void ShortForwardCenter()
        {
            int rand = Common.Utility.GetRandom(2);
            if (rand == 0)
            {
                _direction = Direction.Forward;
            }
            if (rand == 1)
            {
                if (countForward > FORWARD_MIN_BEFORE_UP)
                {
                    _direction = Direction.ForwardUp;
                    countForward = 0;
                    return;
                }
                else
                {
                    _direction = Direction.Forward;
                }
            }
            countForward++;
        }

        /// <summary>
        /// After a sidestep the route either centres, goes straight or climbs; this draw has no
        /// turn and no second sidestep, so neither can follow directly.
        /// </summary>
        private void ShortForwardLeft()
        {
            int rand = Common.Utility.GetRandom(3);
            if (rand == 0)
            {
                _direction = Direction.ShortForwardCenter;
            }
            if (rand == 1)
            {
                _direction = Direction.Forward;
            }
            if (rand == 2)
            {
                if (countForward > FORWARD_MIN_BEFORE_UP)
                {
                    _direction = Direction.ForwardUp;
                    countForward = 0;
                    return;
                }
                else
                {
                    _direction = Direction.Forward;
                }
            }
            countForward++;
        }

        /// <summary>
        /// Mirror of ShortForwardLeft with the same outcomes, which do not depend on the side.
        /// </summary>
        private void ShortForwardRight()
        {
            int rand = Common.Utility.GetRandom(3);
            if (rand == 0)
            {
                _direction = Direction.ShortForwardCenter;
            }
            if (rand == 1)
            {
                _direction = Direction.Forward;
            }
            if (rand == 2)
            {
                if (countForward > FORWARD_MIN_BEFORE_UP)
                {
                    _direction = Direction.ForwardUp;
                    countForward = 0;
                    return;
                }
                else
                {
                    _direction = Direction.Forward;
                }
            }
            countForward++;
        }

        /// <summary>
        /// A turn always leads into LeftHorizontal and adds one horizontal step.
        /// </summary>
        private void ForwardToLeft()
        {
            countHorizontal++;
            _direction = Direction.LeftHorizontal;
        }

        /// <summary>
        /// Mirror of ForwardToLeft; the order of its two statements does not change the result.
        /// </summary>
        private void ForwardToRight()
        {
            _direction = Direction.RightHorizontal;
            countHorizontal++;
        }

        /// <summary>
        /// Back in straight mode the next piece is always Forward; after a turn from straight mode
        /// countForward was cleared, so it now reads 1.
        /// </summary>
        private void LeftToForward()
        {
            _direction = Direction.Forward;
            countForward++;
        }

        /// <summary>
        /// Mirror of LeftToForward.
        /// </summary>
        private void RightToForward()
        {
            _direction = Direction.Forward;
            countForward++;
        }

        /// <summary>
        /// Five-way draw. Above a count of 3, a result of 0 or a count of 7 or more ends the run
        /// with LeftToForward and clears the counter. Otherwise 0 and 1 climb when the count is
        /// above 2 (clearing it) or else continue left, 2 continues, and 3 and 4 pick the two short
        /// sidesteps. Example: at count 3, result 0 skips the exit because 3 is not above 3, then
        /// climbs because 3 &gt; 2.
        /// </summary>
        private void LeftHorizontal()
        {
            int rand = Common.Utility.GetRandom(5);
            if (countHorizontal > HORIZONTAL_MIN)
            {
                if (countHorizontal >= HORIZONTAL_MAX || rand == 0)
                {
                    _direction = Direction.LeftToForward;
                    countHorizontal = 0;
                    return;
                }
            }
            if (rand == 0 || rand == 1)
            {
                // HORIZONTAL_MIN - 1 equals 2, so a climb needs at least three horizontal steps.
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.LeftHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.LeftHorizontal;
                }
            }
            if (rand == 2)
            {
                _direction = Direction.LeftHorizontal;
            }
            if (rand == 3)
            {
                _direction = Direction.ShortLeftHorizontalLeft;
            }
            if (rand == 4)
            {
                _direction = Direction.ShortLeftHorizontalRight;
            }
            countHorizontal++;
        }

        /// <summary>
        /// Mirror of LeftHorizontal with right-side outcomes.
        /// </summary>
        private void RightHorizontal()
        {
            int rand = Common.Utility.GetRandom(5);
            if (countHorizontal > HORIZONTAL_MIN)
            {
                if (countHorizontal >= HORIZONTAL_MAX || rand == 0)
                {
                    _direction = Direction.RightToForward;
                    countHorizontal = 0;
                    return;
                }
            }
            if (rand == 0 || rand == 1)
            {
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.RightHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.RightHorizontal;
                }
            }
            if (rand == 2)
            {
                _direction = Direction.RightHorizontal;
            }
            if (rand == 3)
            {
                _direction = Direction.ShortRightHorizontalLeft;
            }
            if (rand == 4)
            {
                _direction = Direction.ShortRightHorizontalRight;
            }
            countHorizontal++;
        }

        /// <summary>
        /// Four-way draw with no Up outcome, so climbs never follow each other. Every shown path
        /// that selects RightHorizontalUp clears countHorizontal first, so the exit test sees 0 and
        /// the draw picks RightHorizontal on 0 or 1 or a short sidestep on 2 or 3.
        /// </summary>
        private void RightHorizontalUp()
        {
            int rand = Common.Utility.GetRandom(4);
            if (countHorizontal > HORIZONTAL_MIN)
            {
                if (countHorizontal >= HORIZONTAL_MAX || rand == 0)
                {
                    _direction = Direction.RightToForward;
                    countHorizontal++;
                    return;
                }
            }
            if (rand == 0 || rand == 1)
            {
                _direction = Direction.RightHorizontal;
            }
            if (rand == 2)
            {
                _direction = Direction.ShortRightHorizontalLeft;
            }
            if (rand == 3)
            {
                _direction = Direction.ShortRightHorizontalRight;
            }
            countHorizontal++;
        }

        /// <summary>
        /// Mirror of RightHorizontalUp for the left side.
        /// </summary>
        private void LeftHorizontalUp()
        {
            int rand = Common.Utility.GetRandom(4);
            if (countHorizontal > HORIZONTAL_MIN)
            {
                if (countHorizontal >= HORIZONTAL_MAX || rand == 0)
                {
                    _direction = Direction.LeftToForward;
                    countHorizontal++;
                    return;
                }
            }
            if (rand == 0 || rand == 1)
            {
                _direction = Direction.LeftHorizontal;
            }
            if (rand == 2)
            {
                _direction = Direction.ShortLeftHorizontalLeft;
            }
            if (rand == 3)
            {
                _direction = Direction.ShortLeftHorizontalRight;
            }
            countHorizontal++;
        }

        /// <summary>
        /// Handles both short right sidesteps with a three-way draw: the Center piece,
        /// RightHorizontal, or a climb when the count is above 2 and RightHorizontal otherwise. A
        /// sidestep never exits to straight mode directly.
        /// </summary>
        private void ShortRightHorizontal()
        {
            int rand = Common.Utility.GetRandom(3);
            if (rand == 0)
            {
                _direction = Direction.ShortRightHorizontalCenter;
            }
            if (rand == 1)
            {
                _direction = Direction.RightHorizontal;
            }
            if (rand == 2)
            {
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.RightHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.RightHorizontal;
                }
            }
            countHorizontal++;
        }

        /// <summary>
        /// Mirror of ShortRightHorizontal for the left side.
        /// </summary>
        private void ShortLeftHorizontal()
        {
            int rand = Common.Utility.GetRandom(3);
            if (rand == 0)
            {
                _direction = Direction.ShortLeftHorizontalCenter;
            }
            if (rand == 1)
            {
                _direction = Direction.LeftHorizontal;
            }
            if (rand == 2)
            {
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.LeftHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.LeftHorizontal;
                }
            }
            countHorizontal++;
        }

        /// <summary>
        /// Draws evenly between LeftHorizontal and a climb gated at a count above 2; like the other
        /// short pieces it never returns to straight mode itself.
        /// </summary>
        private void ShortLeftHorizontalCenter()
        {
            int rand = Common.Utility.GetRandom(2);
            if (rand == 0)
            {
                _direction = Direction.LeftHorizontal;
            }
            if (rand == 1)
            {
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.LeftHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.LeftHorizontal;
                }
            }
            countHorizontal++;
        }

        /// <summary>
        /// Mirror of ShortLeftHorizontalCenter.
        /// </summary>
        private void ShortRightHorizontalCenter()
        {
            int rand = Common.Utility.GetRandom(2);

            if (rand == 0)
            {
                _direction = Direction.RightHorizontal;
            }
            if (rand == 1)
            {
                if (countHorizontal > HORIZONTAL_MIN - 1)
                {
                    _direction = Direction.RightHorizontalUp;
                    countHorizontal = 0;
                    return;
                }
                else
                {
                    _direction = Direction.RightHorizontal;
                }
            }
            countHorizontal++;
        }

    }
}
