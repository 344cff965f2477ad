/*
 * Bonus-time powerup: plays a sound, starts the HUD timer's time-bonus effect, and spawns a clock
 * that scales in, punches, then scales out and is destroyed. ActivateInternal ends only after the
 * final callback sets vfxDone, so the coroutine lasts the whole animation.
 */
using UnityEngine;
using System.Collections;

public class PowerupBonusTime : Powerup
{
    public GameObject clockVFX;
    public float timeAdded = 15f;
    public float vfxDuration = 2f;
    public AudioClip sfx;
    public Vector3 vfxPosition = new Vector3(0f, 7.5f, 0f);

    protected override IEnumerator ActivateInternal ()
    {
        // Each clock phase takes a quarter of vfxDuration. With the default 2 seconds each phase
        // is 0.5 seconds, and the timer effect gets 2.1 and 0.6.
        float quarterDuration = vfxDuration * 0.25f;

        if (sfx != null)
        {
            Managers.Audio.PlaySound(sfx);
        }
        
        StartCoroutine(BAG_HUD.instance.timer.TimeBonusVFX(timeAdded, vfxDuration + 0.1f, quarterDuration + 0.1f));

        GameObject clockGO = Instantiate(clockVFX, vfxPosition, Quaternion.identity) as GameObject;
        bool vfxDone = false;

        AnimateScale.Do(clockGO, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.quarticIn, quarterDuration, 0.0f, null, null);
        PunchScale.Do(clockGO, Vector3.one * 0.8f, quarterDuration, quarterDuration,
            null,
            delegate(EZAnimation anim) { AnimateScale.Do(clockGO, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quarticIn,
                                      quarterDuration, quarterDuration, null, delegate(EZAnimation anim2) { Destroy(clockGO); vfxDone = true; }); }
       );

        while (!vfxDone)
        {
            yield return null;
        }
        yield break;
    }
    protected override bool CanActivate()
    {
        return true;
    }

    public override string GetDescription()
    {
        string description = base.GetDescription();
        // The base description is a format string whose {0} receives timeAdded.
        return string.Format(description, timeAdded);
    }
}
