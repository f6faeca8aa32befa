/*
 * Turns mouse-button input into gestures: a press records the start point and raises
 * GestureTouchBegin, and while the button stays down the first drag reaching minSwipeDistance
 * raises one of four static swipe events, chosen by the drag's direction.
 */
using UnityEngine;

/// <summary>
/// Reads the pointer: a press begins a gesture, a drag past minSwipeDistance is one swipe per press,
/// named by the screen quadrant of the drag.
/// </summary>
public class MySwipe : MonoBehaviour
{
    public delegate void GestureTouchBeginDelegate(object[] list);
    public delegate void MySwipeDelegate();

    public static event GestureTouchBeginDelegate GestureTouchBegin;
    public static event MySwipeDelegate MySwipeUpLeft;
    public static event MySwipeDelegate MySwipeUpRight;
    public static event MySwipeDelegate MySwipeDownLeft;
    public static event MySwipeDelegate MySwipeDownRight;

    public float minSwipeDistance = 30f;

    Vector3 startPosition;
    /// <summary>
    /// Starts true, so holding the button down with no press seen by this component raises no
    /// swipe.
    /// </summary>
    bool isSwipeDone = true;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
            isSwipeDone = false;

            if (GestureTouchBegin != null)
                GestureTouchBegin(new object[] { Input.mousePosition });
        }
        else if (Input.GetMouseButton(0) && !isSwipeDone)
        {
            Vector3 delta = Input.mousePosition - startPosition;
            // Depth is dropped so only screen x and y count toward the distance.
            delta.z = 0;

            if (delta.magnitude >= minSwipeDistance)
            {
                isSwipeDone = true;
                RaiseSwipe(delta);
            }
        }
    }

    void RaiseSwipe(Vector3 delta)
    {
        // Zero counts as neither up nor right: a drag of (0, -30) raises MySwipeDownLeft.
        bool isUp = delta.y > 0;
        bool isRight = delta.x > 0;

        if (isUp && !isRight)
        {
            if (MySwipeUpLeft != null) MySwipeUpLeft();
        }
        else if (isUp && isRight)
        {
            if (MySwipeUpRight != null) MySwipeUpRight();
        }
        else if (!isRight)
        {
            if (MySwipeDownLeft != null) MySwipeDownLeft();
        }
        else
        {
            if (MySwipeDownRight != null) MySwipeDownRight();
        }
    }
}
