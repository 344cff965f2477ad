using UnityEngine;

// Lets a button act once per interval, and not again until the interval has passed since the app resumed
// (a link button leaves the app; its tap must not fire twice).
public class ButtonSpamProtector
{
    private float interval;
    private float lastPressTime;
    private float lastResumeTime;

    public ButtonSpamProtector(float pInterval, bool pStartBlocked)
    {
        interval = pInterval;
        // Starting blocked counts construction as a press, so TimeCheck fails until one interval
        // has passed; negative infinity lets the first check pass at once.
        lastPressTime = pStartBlocked ? Time.realtimeSinceStartup : float.NegativeInfinity;
        lastResumeTime = float.NegativeInfinity;
    }

    public bool TimeCheck()
    {
        if (Time.realtimeSinceStartup - lastPressTime < interval)
        {
            return false;
        }
        // Only an accepted press restarts the window; rejected taps do not extend it.
        lastPressTime = Time.realtimeSinceStartup;
        return true;
    }

    public bool ResumeCheck()
    {
        return Time.realtimeSinceStartup - lastResumeTime >= interval;
    }

    public void Event_Resume()
    {
        lastResumeTime = Time.realtimeSinceStartup;
    }
}
