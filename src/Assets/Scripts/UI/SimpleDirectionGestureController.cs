/*
 * Tracks only the first touch. Its position is recorded on Began and compared with its position on
 * Ended. A negative x in touchOrigin marks that no gesture is pending, so an Ended without a
 * recorded start is ignored and each gesture fires once. A movement shorter than minMovement is
 * dropped; otherwise the larger axis and the sign of its delta pick one of the four listener
 * calls.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Turns the first touch into one direction per gesture and sends it to the IDirectionListener
    /// on the same GameObject.
    /// </summary>
    public class SimpleDirectionGestureController : MonoBehaviour
    {
        public IDirectionListener directionListener;
        /// <summary>
        /// -1 in x means no gesture is pending; Began replaces it with the touch position.
        /// </summary>
        private Vector2 touchOrigin = -Vector2.one;
        /// <summary>
        /// Measured in the same units as Touch.position. For example, a delta of (200, 50) has
        /// length about 206, which passes and calls onRight; a delta of (100, 80) has length about
        /// 128, which is ignored.
        /// </summary>
        public float minMovement = 150;

        void Start()
        {
            // If the object has no IDirectionListener this stays null and a completed swipe will
            // throw.
            directionListener = GetComponent<IDirectionListener>();
        }

        void Update()
        {
            if (Input.touchCount > 0)
            {
                Touch myTouch = Input.touches[0];

                if (myTouch.phase == TouchPhase.Began)
                {
                    touchOrigin = myTouch.position;
                }
                else if (myTouch.phase == TouchPhase.Ended && touchOrigin.x >= 0)
                {
                    Vector2 touchEnd = myTouch.position;
                    float touchxDelta = touchEnd.x - touchOrigin.x;
                    float touchyDelta = touchEnd.y - touchOrigin.y;
                    // Cleared before the length check, so a too-short swipe still ends the pending
                    // gesture.
                    touchOrigin.x = -1;
                    Vector2 touch = new Vector2(touchxDelta, touchyDelta);
                    if (touch.magnitude < minMovement)
                    {
                        return;
                    }
                    // When |x| equals |y| the test fails, so ties count as vertical.
                    if (Math.Abs(touch.x) > Math.Abs(touch.y))
                    {
                        //Check if Horizontal swipe
                        if (touchxDelta > 0)
                        {
                            directionListener.onRight();
                        }
                        else
                        {
                            directionListener.onLeft();
                        }
                    }
                    else
                    {
                        if (touchyDelta > 0)
                        {
                            directionListener.onUp();
                        }
                        else
                        {
                            directionListener.onDown();
                        }
                    }
                }
            }
        }
    }
}
