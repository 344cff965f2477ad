/*
 * Moves the object's local position in a straight line from where it stands to a target over a set
 * time, one step per frame. MoveTo records the start and resets the timer, and Update advances it.
 */
using UnityEngine;

// Slides its object to a local position over a time (the frontend doors).
public class MoveAnim : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private float duration;
    private float timer;
    private bool moving = false;

    public void MoveTo(Vector3 localTarget, float pDuration)
    {
        startPosition = transform.localPosition;
        targetPosition = localTarget;
        duration = pDuration;
        timer = 0f;
        moving = true;

        // A zero or negative duration snaps to the target at once, so Update never divides by it.
        if (duration <= 0f)
        {
            transform.localPosition = targetPosition;
            moving = false;
        }
    }

    private void Update()
    {
        if (moving)
        {
            timer += Time.deltaTime;
            // On the last frame timer / duration passes 1, and Vector3.Lerp clamps it: duration
            // 0.5 with timer 0.52 gives t 1.04, read as 1, so the object lands exactly on the
            // target.
            transform.localPosition = Vector3.Lerp(startPosition, targetPosition, timer / duration);
            if (timer >= duration)
            {
                moving = false;
            }
        }
    }
}
