/*
 * Freeze powerup: slows the conveyor, pauses the HUD timer and all fragility timers, and shows
 * frost and snow. After a half-second delay the countdown starts. Update subtracts frame time only
 * while inUse and isActive are both true, and Deactivate restores full speed, unpauses the timers
 * and removes the effects. ActivateInternal keeps running until isActive is cleared, so the
 * activation spans the whole freeze.
 */
using UnityEngine;
using System.Collections;

public class PowerupFreezeTime : Powerup
{
    public float freezeTime = 5f;
    public float conveyorSpeedPercent = 0.25f;
    public GameObject screenFrostPrefab;
    public GameObject snowParticlesPrefab;
    public AudioClip sfxIn;
    public AudioClip sfxOut;
    public AudioClip sfx;
    float timeRemaining;
    bool isActive;

    int sfxSoundInstance = -1;
    
    GameObject screenFrost;
    GameObject snowParticles;

    void Update()
    {
        if (inUse && isActive)
        {
            timeRemaining -= Time.deltaTime;
            if (timeRemaining <= 0f)
            {
                Deactivate();
            }
        }
    }

    void Deactivate()
    {
        if (FrenzyMode.inst != null)
        {
            isActive = false;
            FrenzyMode.inst.conveyor.SetSpeedPercent(1f);
            BAG_HUD.instance.timer.Unpause();
            BAG_FragilityTimer.UnpauseAllTimers();

            DeactivateVFX();
        }
    }

    protected override IEnumerator ActivateInternal()
    {
        if (FrenzyMode.inst != null)
        {
            FrenzyMode.inst.conveyor.SetSpeedPercent(conveyorSpeedPercent);
            if (BAG_HUD.instance.timer != null)
            {
                BAG_HUD.instance.timer.Pause();
            }
            BAG_FragilityTimer.PauseAllTimers();

            ActivateVFX();
            yield return new WaitForSeconds(0.5f);

            if(sfx != null)
            {
                // The returned instance id is kept so DeactivateVFX can stop this sound; it stays
                // -1 when sfx is unset.
                sfxSoundInstance = Managers.Audio.PlaySound(sfx, false, true);
            }
            timeRemaining = freezeTime;
            // The countdown starts only after the 0.5-second delay, so with defaults the slowdown
            // lasts about 5.5 seconds.
            isActive = true;

            while (isActive)
            {
                yield return null;
            }
        }
        yield break;
    }
    
    void ActivateVFX()
    {
        screenFrost = Instantiate(screenFrostPrefab, screenFrostPrefab.transform.position, screenFrostPrefab.transform.rotation) as GameObject;
        FadeMaterial.Do(screenFrost.renderer.material, EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), EZAnimation.linear, 
                        1f, 0.0f, null, null);
                
        if (sfxIn != null)
        {
            Managers.Audio.PlaySound(sfxIn, false);
        }
        
        // The snow spawns one unit above the top centre of the main camera's view, at a fixed
        // depth of -4.
        Vector3 spawnPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.0f, 0));
        spawnPos.y += 1;
        spawnPos.z = -4;
        snowParticles = Instantiate(snowParticlesPrefab, spawnPos, Quaternion.identity) as GameObject;
    }

    void DeactivateVFX()
    {
        // The frost fades out over half a second and is destroyed when the fade ends, while the
        // snow is removed at once.
        FadeMaterial.Do(screenFrost.renderer.material, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear,
                           0.5f, 0f, null, delegate(EZAnimation anim) { Destroy(screenFrost); } );

        Destroy(snowParticles);
        if (sfxOut != null)
        {
            Managers.Audio.PlaySound(sfxOut, false);
        }
        Managers.Audio.StopSound(sfxSoundInstance);
    }

    public override string GetDescription()
    {
        string description = base.GetDescription();
        return string.Format(description, freezeTime);
    }
}
