// Stand-in for the FingerGestures package: a component in the scene that reads mouse button 0 and raises
// OnFingerSwipe when the pointer moved far enough between press and release, in the main direction of
// the move. The host's scene puts it before the game's objects, so it runs before their Update.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { Right, Left, Up, Down }

    public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

    public static event SwipeEventHandler OnFingerSwipe;

    public float minDistance = 20;

    Vector2 start;
    float startTime;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            start = Input.mousePosition;
            startTime = Time.time;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector2 move = (Vector2)Input.mousePosition - start;
            if (move.magnitude < minDistance || OnFingerSwipe == null)
            {
                return;
            }
            SwipeDirection dir = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left) : (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
            OnFingerSwipe(0, start, dir, move.magnitude / Mathf.Max(Time.time - startTime, Time.deltaTime));
        }
    }
}
