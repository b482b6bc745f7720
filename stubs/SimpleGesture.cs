// Stand-in for the SimpleGesture plug-in (touch input): keeps the swipe callback of each
// direction; the host's `swipe` action raises one.
using System;

public static class SimpleGesture
{
    static Action up, down, left, right;

    public static void On4AxisSwipeUp(Action callback) { up = callback; }
    public static void On4AxisSwipeDown(Action callback) { down = callback; }
    public static void On4AxisSwipeLeft(Action callback) { left = callback; }
    public static void On4AxisSwipeRight(Action callback) { right = callback; }

    /// <summary>A swipe the user made: "up", "down", "left" or "right".</summary>
    public static void Swipe(string direction)
    {
        Action callback = direction == "up" ? up : direction == "down" ? down : direction == "left" ? left : direction == "right" ? right : null;
        if (callback != null) callback();
    }
}
