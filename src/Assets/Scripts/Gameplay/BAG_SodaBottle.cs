/*
 * Models a soda grocery whose fizziness rises when it is dragged or bagged too fast, when it falls
 * past a safe number of grid spaces, or when it is tapped. After a delay, fizziness falls back
 * toward zero, or keeps climbing when the cooldown rate is negative. During gameplay, each Update
 * runs a fixed pipeline: pick a motion profile, add fizziness, apply cooldown, classify the state,
 * then drive animations, particles, eyes and loops. Reaching the maximum breaks the bottle, which
 * breaks nearby groceries, fires a combo event and leaves a splat. Loop sounds are held as
 * instance handles, and -1 means none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SodaBottle : BAG_Grocery
{
    /// <summary>
    /// Ordered by severity. A level exactly on a threshold stays in the lower state.
    /// </summary>
    public enum FizzinessState
    {
        NORMAL,
        BLOATED,
        DANGER
    }

    public enum DestructionType
    {
        RADIAL,
        DIRECTIONAL
    }

    /// <summary>
    /// Movement-to-fizz tuning. A speed at or below safeMoveSpeed adds nothing. Above it, the
    /// per-second increase is lerped toward maximumFizzinessIncrease by the squared speed over the
    /// squared speedForMaximumFizzinessIncrease.
    /// </summary>
    [System.Serializable]
    public class FizzyProfile
    {
        public float safeMoveSpeed;
        public float speedForMaximumFizzinessIncrease;
        public float maximumFizzinessIncrease;
    }

    public GameObject sodaSplatPrefab;
    public Transform fizzVfxPosition;
    public ParticleSystem bubbleStreamVfx;
    public ParticleSystem lightFizzParticlePrefab;
    public ParticleSystem heavyFizzParticlePrefab;

    /// <summary>
    /// Reaching this value breaks the bottle. It is also the top of the blend that drives the bloat
    /// animation, the particles and the time-bomb pitch.
    /// </summary>
    public float maximumFizziness = 100.0f;
    /// <summary>
    /// Units removed per second once the delay runs out. A negative rate makes fizziness climb
    /// instead, stops growth from resetting the delay, and turns on the time-bomb loop.
    /// </summary>
    public float fizzinessCooldownRate;
    public float fizzinessCooldownDelay = 1.0f;
    public float initialFizziness;
    public float bloatedThreshold;
    public float dangerThreshold;

    /// <summary>
    /// A fall only adds fizziness once fallDistance reaches safeFallGridSpaces. The increase peaks
    /// at maxFallGridSpaces.
    /// </summary>
    public int safeFallGridSpaces = 2;
    public int maxFallGridSpaces = 8;
    public float maxFallFizzinessIncrease = 60.0f;

    public FizzyProfile draggedProfile;
    public FizzyProfile baggingProfile;

    /// <summary>
    /// A drag released within this many seconds counts as a tap and adds addedFizzinessOnTap.
    /// </summary>
    public float tapTimeThreshold = 0.50f;
    public float addedFizzinessOnTap = 5.0f;

    /// <summary>
    /// Grid radius used while bag physics is off. When physics is active, Break uses
    /// destructionRadiusPhysics as the overlap sphere radius instead.
    /// </summary>
    public int destructionRadius = 2;
    public float destructionRadiusPhysics = 4.0f;
    public bool alwaysWorryNearbyGroceries;

    public AudioClip dropImpactSound;
    public AudioClip bubbleStreamSound;

    public AudioClip timeBombIdleSound;
    public AudioClip bloatedIdleSound;
    public AudioClip bloatedTransitionSound;

    public AudioClip dangerIdleSound;
    public AudioClip dangerDrumSound;
    public AudioClip dangerTransitionSound;

    /// <summary>
    /// Handles returned by the audio manager. -1 marks no active instance, and the pause, resume
    /// and stop methods skip any handle at -1.
    /// </summary>
    private int bubbleStreamSoundInstance = -1;
    private int timeBombIdleSoundInstance = -1;
    private int bloatedIdleSoundInstance = -1;
    private int dangerIdleSoundInstance = -1;
    private int dangerDrumSoundInstance = -1;

    // Cache variables
    private FizzyProfile currentProfile;
    /// <summary>
    /// Last frame's profile. A change resets prevPosition, so drag speed is never measured across a
    /// profile switch.
    /// </summary>
    private FizzyProfile prevProfile;

    private float fizziness;
    private float fizzinessCooldownDelayTimer;

    private Vector3 prevPosition;
    private Vector3 currPosition;

    private float startDragTime;

    /// <summary>
    /// The base that fall growth adds to. Fall growth replaces fizziness with this base plus an
    /// offset each frame, so the offset does not pile up while the bottle is falling.
    /// </summary>
    private float fallStartingFizziness;

    private FizzinessState fizzinessState;
    /// <summary>
    /// Compared with fizzinessState so that one-shot animation and audio transitions fire only on
    /// the frame the state changes.
    /// </summary>
    private FizzinessState prevFizzinessState;

    private Animation anim;
    private AnimationState bloatAnim;
    private bool dangerAnimPlaying = false;

    private ParticleSystem fizzParticleSystem;

    public BAG_GroceryDynamicEyes eyes;
    /// <summary>
    /// Spans 0 to dangerThreshold/maximumFizziness. Set in Start and used by UpdateEyes.
    /// </summary>
    private Range RANGE_GROW;


    private int groceriesDestroyed;

    protected override void Awake()
    {
        base.Awake();

        fizziness = initialFizziness;
        fizzinessState = FizzinessState.NORMAL;
        prevFizzinessState = FizzinessState.NORMAL;

        anim = GetComponentInChildren<Animation>();
        // Bloat is never played over time. It stays blended at full weight and is scrubbed by
        // normalizedTime. The danger scale clip ping-pongs so that it pulses while the bottle is
        // in DANGER.
        bloatAnim = anim["Bloat"];
        bloatAnim.weight = 1;
        bloatAnim.blendMode = AnimationBlendMode.Blend;
        anim["Soda_Dangerous_Scale"].wrapMode = WrapMode.PingPong;
        dangerAnimPlaying = false;

        eyes = GetComponentInChildren<BAG_GroceryDynamicEyes>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void Start()
    {
        base.Start();

        prevPosition = _transform.position;
        currPosition = _transform.position;

        currentProfile = null;

        // The light-fizz prefab is spawned once at the vfx point. Its particle settings are later
        // lerped toward the heavy prefab's values.
        GameObject fizzObj = Instantiate(lightFizzParticlePrefab.gameObject, fizzVfxPosition.position, lightFizzParticlePrefab.transform.rotation) as GameObject;
        fizzObj.transform.parent = fizzVfxPosition;

        fizzParticleSystem = fizzObj.GetComponent<ParticleSystem>();
        fizzParticleSystem.Stop();

        bubbleStreamVfx.Stop();


        RANGE_GROW = new Range(0f, dangerThreshold / maximumFizziness);

        // DEBUG STUFF
        if (Settings.Debug.showFizziness)
        {
            groceryDebug = gameObject.AddComponent<BAG_GroceryDebug>();
        }

        // In gameplay, one pass with zero elapsed time applies the starting fizziness to visuals
        // and audio. bloatAnim is then switched off until the next animation pass finds a positive
        // blend.
        if (Managers.Game.gameState == GameState.GAMEPLAY)
        {
            UpdateFizzyProfile();
            UpdateFizziness(0.0f);
            UpdateFizzinessAnimations();
            UpdateEyes();
            UpdateFizzyAudio();

            bloatAnim.enabled = false;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Simulation runs only with an active shift, for gameplay groceries not already marked for
        // destruction, and only while the bottle is dragged, released or on the conveyor.
        if (Managers.Game.currentShift != null &&
                !notGameplayRelated &&
                !fragility.shouldBeDestroyed)
        {
            if (state == GroceryState.DRAGGED || state == GroceryState.RELEASED || state == GroceryState.ONCONVEYOR)
            {
                UpdateFizzyProfile();

                float timeElapsedTimeScale = 0.0f;
                // While paused, elapsed time is zero, so the time-driven cooldown holds. The
                // state, visuals and audio still refresh.
                if (Managers.Game.currentShift.gameplayState != GameplayState.PAUSED)
                {
                    timeElapsedTimeScale = Time.deltaTime;
                }

                UpdateFizziness(timeElapsedTimeScale);
                UpdateFizzinessTimeBomb(timeElapsedTimeScale);

                // The state must be classified before the animation and audio steps compare it
                // with prevFizzinessState. The destruction check reads the fizziness updated
                // above.
                UpdateFizzinessState();
                UpdateFizzinessAnimations();
                UpdateFizzyAudio();
                UpdateFizzinessDestruction();

                // Only dragged groceries can really worry others nearby - if they start rolling without being dragged it messes
                // with the new 'explode when falling' logic, plus it's a little weird
                if (state == GroceryState.DRAGGED || fizzinessCooldownRate < 0 || alwaysWorryNearbyGroceries)
                {
                    if (state != GroceryState.ONCONVEYOR) // Also possibly weird, causes a problem if soda explodes on ground
                    {
                        WorryNearbyGroceries();
                    }
                }
            }
        }
    }

    protected override void GroceryStartedFalling()
    {
        base.GroceryStartedFalling();

        // Fall growth in UpdateFizziness adds to this snapshot.
        fallStartingFizziness = fizziness;
    }

    protected override void GroceryFell(int distance)
    {
        base.GroceryFell(distance);

        if (state == GroceryState.RELEASED)
        {
            // The impact sound plays only for released bottles that land after two or more grid
            // spaces.
            if (distance >= 2)
            {
                if (dropImpactSound != null)
                {
                    Managers.Audio.PlaySound(dropImpactSound);
                }
            }
        }
    }

    /// <summary>
    /// Bag-check uses baggingProfile even while dragging. Otherwise, dragging uses draggedProfile
    /// and any other state gets null, which sends UpdateFizziness to fall-based growth. With no
    /// shift, the profile stays as it was.
    /// </summary>
    private void UpdateFizzyProfile()
    {
        prevProfile = currentProfile;

        if (Managers.Game.currentShift != null)
        {
            if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK)
            {
                currentProfile = baggingProfile;
            }
            else if (state == GroceryState.DRAGGED)
            {
                currentProfile = draggedProfile;
            }
            else
            {
                currentProfile = null;
            }
        }
    }

    private void UpdateFizziness(float elapsedTime)
    {
        // A dragged bottle is measured by the touch point, so its speed is the finger's rather
        // than the body's.
        if (state == GroceryState.DRAGGED)
        {
            currPosition = Managers.GroceryDrag.GetWorldSpaceTouchPosition();
        }
        else
        {
            currPosition = _transform.position;
        }

        if (prevProfile != currentProfile)
        {
            prevPosition = currPosition;
        }

        bool didIncreaseFizziness = false;
        Vector3 moveDirection = currPosition - prevPosition;

        if (currentProfile == null)
        {
            if (falling && fallDistance >= safeFallGridSpaces)
            {
                // Example with safe 2, max 8 and a maximum increase of 60. fallDistance 4 gives 5
                // spaces, an offset of 3 and t = 3/6, so fizziness becomes the base + 30. Lerp
                // clamps t, so longer falls add at most 60.
                int spacesFallen = fallDistance + 1;
                float relativeFallOffsetPercent = spacesFallen - safeFallGridSpaces;

                float fizzinessFallOffset = Mathf.Lerp(0, maxFallFizzinessIncrease,
                        relativeFallOffsetPercent / (maxFallGridSpaces - safeFallGridSpaces));

                fizziness = fallStartingFizziness + fizzinessFallOffset;
                didIncreaseFizziness = true;
            }
        }
        else
        {
            float velocitySqrMagnitude = 0.0f;
            float safeMoveSpeedSqr = currentProfile.safeMoveSpeed * currentProfile.safeMoveSpeed;

            // Drag speed is the squared step over the squared frame time. prevPosition advances
            // only here, and bagging reads the rigidbody velocity instead.
            if (currentProfile == draggedProfile)
            {
                var distSqr = moveDirection.sqrMagnitude;
                var elapsedTimeSqr = elapsedTime * elapsedTime;

                velocitySqrMagnitude = distSqr / elapsedTimeSqr;

                // Reset for next calculation
                prevPosition = currPosition;
            }
            else if (currentProfile == baggingProfile && rigidbody != null)
            {
                velocitySqrMagnitude = rigidbody.velocity.sqrMagnitude;
            }

            // Example with safe 2, full speed 10 and a maximum increase of 50. Speed 5 gives
            // 25/100 = 0.25, so 12.5 per second is added. The squared ratio makes growth quadratic
            // in speed, and it is capped when t reaches 1.
            if (velocitySqrMagnitude > safeMoveSpeedSqr)
            {
                float maxIncreaseSpeedSqr = currentProfile.speedForMaximumFizzinessIncrease * currentProfile.speedForMaximumFizzinessIncrease;
                float relativeMovement = velocitySqrMagnitude / maxIncreaseSpeedSqr;

                float fizzinessIncrease = Mathf.Lerp(0, currentProfile.maximumFizzinessIncrease, relativeMovement);
                fizziness += fizzinessIncrease * elapsedTime;
                didIncreaseFizziness = true;
            }
        }

        // Any growth this frame emits a bubble-trail particle and starts the stream loop once.
        // With a non-negative cooldown rate, it also restarts the cooldown delay.
        if (didIncreaseFizziness)
        {
            UpdateBubbleStream(moveDirection.normalized);

            if (bubbleStreamSoundInstance == -1)
            {
                if (bubbleStreamSound != null)
                {
                    bubbleStreamSoundInstance = Managers.Audio.PlaySound(bubbleStreamSound, true, true);
                }
            }

            if (fizzinessCooldownRate >= 0)
            {
                fizzinessCooldownDelayTimer = fizzinessCooldownDelay;
            }
        }

        if (Settings.Debug.showFizziness)
        {
            groceryDebug.UpdateLabel(System.String.Format("{0:F2}", fizziness));
        }
    }

    /// <summary>
    /// Counts the delay down. Once it expires, stops the stream loop and moves fizziness by the
    /// cooldown rate, except during bag-check.
    /// </summary>
    private void UpdateFizzinessTimeBomb(float elapsedTime)
    {
        if (fizzinessCooldownDelayTimer > 0)
        {
            fizzinessCooldownDelayTimer -= elapsedTime;
        }
        else
        {
            if (bubbleStreamSoundInstance != -1)
            {
                Managers.Audio.StopSound(bubbleStreamSoundInstance);
                bubbleStreamSoundInstance = -1;
            }

            if (Managers.Game.currentShift != null && Managers.Game.currentShift.gameplayState != GameplayState.BAGCHECK)
            {
                if (fizzinessCooldownRate > 0 && fizziness > 0 ||
                        fizzinessCooldownRate < 0 && fizziness <= maximumFizziness) // Cooldown cannot go over maximum (so it'll stay at the max when done)
                {
                    // A positive rate drains fizziness, floored at 0. A negative rate adds, so
                    // rate -10 adds 10 per second.
                    float newFizziness = fizziness - (fizzinessCooldownRate * elapsedTime);
                    fizziness = Mathf.Max(0, newFizziness);
                }
            }
        }
    }

    /// <summary>
    /// Example with bloated 40 and danger 70: 40 is NORMAL, 40.1 is BLOATED, 70 is BLOATED and 70.1
    /// is DANGER.
    /// </summary>
    public void UpdateFizzinessState()
    {
        prevFizzinessState = fizzinessState;

        if (fizziness > dangerThreshold)
        {
            fizzinessState = FizzinessState.DANGER;
        }
        else if (fizziness > bloatedThreshold)
        {
            fizzinessState = FizzinessState.BLOATED;
        }
        else
        {
            fizzinessState = FizzinessState.NORMAL;
        }
    }

    public void UpdateFizzinessAnimations()
    {
        // One-shot face animations and the fizz particle start or stop run only on the frame the
        // state changes.
        if (prevFizzinessState != fizzinessState)
        {
            if (fizzinessState == FizzinessState.DANGER)
            {
                groceryAnim.StopAllFaceAnim();
                groceryAnim.PlayGenericMouthAnim("Fizzy2");
            }
            else if (fizzinessState == FizzinessState.BLOATED)
            {
                groceryAnim.PlayGenericMouthAnim("Fizzy1");
                fizzParticleSystem.Play();
            }
            else if (fizzinessState == FizzinessState.NORMAL)
            {
                fizzParticleSystem.Stop();
            }
        }

        if (fizzinessState == FizzinessState.DANGER)
        {
            // Little bit of janky janky: nervous expressions override the dangerous state, so the animation playback
            // needs to stop and start depending on the existence of a nervous expression
            if (fragility.wasNervous && dangerAnimPlaying)
            {
                anim.Stop("Soda_Dangerous_Scale");
                dangerAnimPlaying = false;
            }
            else if (!fragility.wasNervous && !dangerAnimPlaying)
            {
                anim.Blend("Soda_Dangerous_Scale");
                dangerAnimPlaying = true;
            }
        }

        // Example with bloated 40 and maximum 100: fizziness 70 gives a blend of 0.5. Below
        // bloatedThreshold the blend is negative, so the bloat scrub at the end is skipped.
        float blend = (fizziness - bloatedThreshold) / (maximumFizziness - bloatedThreshold); // 0.0 - 1.0 normalized value between bloated threshold and maximum fizziness
        float blendSqr = blend * blend;

        if (fizzinessState != FizzinessState.NORMAL)
        {
            // adjust fizz particle properties based on intensity
            fizzParticleSystem.startLifetime = Mathf.Lerp(lightFizzParticlePrefab.startLifetime, heavyFizzParticlePrefab.startLifetime, blend);
            fizzParticleSystem.startSpeed = Mathf.Lerp(lightFizzParticlePrefab.startSpeed, heavyFizzParticlePrefab.startSpeed, blend);
            fizzParticleSystem.startSize = Mathf.Lerp(lightFizzParticlePrefab.startSize, heavyFizzParticlePrefab.startSize, blend);
            fizzParticleSystem.gravityModifier = Mathf.Lerp(lightFizzParticlePrefab.gravityModifier, heavyFizzParticlePrefab.gravityModifier, blend);
            // Emission uses blend squared, so at a blend of 0.5 it is only a quarter of the way
            // toward the heavy rate.
            fizzParticleSystem.emissionRate = Mathf.Lerp(lightFizzParticlePrefab.emissionRate, heavyFizzParticlePrefab.emissionRate, blendSqr);

            // adjust fizz particles velocities to clamp them down relative to blend
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[fizzParticleSystem.particleCount];
            int liveCount = fizzParticleSystem.GetParticles(particles);

            for (int i = 0; i < particles.Length; i++)
            {
                Vector3 velocity = particles[i].velocity;
                velocity.y = Mathf.Clamp(velocity.y, 0, Mathf.Lerp(1, 5, blend));
                velocity.x = Mathf.Clamp(velocity.x, -1, 1);

                particles[i].velocity = velocity;
            }

            fizzParticleSystem.SetParticles(particles, liveCount);
        }

        UpdateEyes();

        if (blend > 0)
        {
            // Scrubs Bloat to the fizz level and samples it at once, so the shape matches this
            // frame's fizziness without any playback.
            bloatAnim.normalizedTime = Mathf.Lerp(0, 1, blend); // force bloat anim to adjust to fizziness level
            bloatAnim.enabled = true;
            anim.Sample(); // force update the animation state now
        }
    }

    public void UpdateFizzyAudio()
    {
        if (prevFizzinessState != fizzinessState)
        {
            // Leaving DANGER stops both danger loops before the new state's sounds start.
            if (prevFizzinessState == FizzinessState.DANGER)
            {
                Managers.Audio.StopSound(dangerIdleSoundInstance);
                dangerIdleSoundInstance = -1;
                Managers.Audio.StopSound(dangerDrumSoundInstance);
                dangerDrumSoundInstance = -1;
            }

            if (fizzinessState == FizzinessState.DANGER)
            {
                if (dangerTransitionSound != null)
                {
                    Managers.Audio.PlaySound(dangerTransitionSound);
                }

                if (dangerIdleSoundInstance == -1)
                {
                    dangerIdleSoundInstance = Managers.Audio.PlaySound(dangerIdleSound, true, true);
                    Managers.Audio.SetSfxVolume(dangerIdleSoundInstance, 0.6f);
                }

                if (dangerDrumSoundInstance == -1)
                {
                    dangerDrumSoundInstance = Managers.Audio.PlaySound(dangerDrumSound, true, true);
                    Managers.Audio.SetSfxVolume(dangerDrumSoundInstance, 0.3f);
                    Managers.Audio.SetSoundPitch(dangerDrumSoundInstance, 0.45f);
                }
            }
            else if (fizzinessState == FizzinessState.BLOATED)
            {
                if (bloatedTransitionSound != null)
                {
                    Managers.Audio.PlaySound(bloatedTransitionSound);
                }

                // Restarting the coroutine by name keeps exactly one bubble loop running while the
                // bottle is BLOATED.
                StopCoroutine("FizzyIdleBubbles");
                StartCoroutine("FizzyIdleBubbles");
            }
            else if (fizzinessState == FizzinessState.NORMAL)
            {
                StopCoroutine("FizzyIdleBubbles");
            }
        }

        if (Managers.Game.gameState == GameState.GAMEPLAY && Managers.Game.currentShift != null &&
                Managers.Game.currentShift.gameplayState != GameplayState.PAUSED)
        {
            // The time-bomb loop runs only with a negative cooldown rate. Its pitch goes from 1 at
            // bloatedThreshold to 3 at the maximum, and Lerp clamps it at 1 below bloated.
            if (fizzinessCooldownRate < 0)
            {
                if (timeBombIdleSound != null && timeBombIdleSoundInstance == -1)
                {
                    timeBombIdleSoundInstance = Managers.Audio.PlaySound(timeBombIdleSound, true, true);
                }

                if (timeBombIdleSoundInstance != -1)
                {
                    float blend = (fizziness - bloatedThreshold) / (maximumFizziness - bloatedThreshold);
                    float newPitch = Mathf.Lerp(1, 3, blend);
                    Managers.Audio.SetSoundPitch(timeBombIdleSoundInstance, newPitch);
                }
            }
        }
    }

    /// <summary>
    /// Plays one-shot bubble sounds at a random pitch, louder as the bottle bloats, and waits 0.9
    /// to 4 clip lengths between them. In gameplay it only waits frames while the shift is paused,
    /// in results, or missing. With no clip it ends at once; otherwise it runs until stopped.
    /// </summary>
    private IEnumerator FizzyIdleBubbles()
    {
        int bubbleInstance = -1;

        if (bloatedIdleSound != null)
        {
            while (true)
            {
                if ((Managers.Game.currentShift != null &&
                        Managers.Game.currentShift.gameplayState != GameplayState.PAUSED &&
                        Managers.Game.currentShift.gameplayState != GameplayState.RESULTS) ||
                        Managers.Game.gameState != GameState.GAMEPLAY)
                {
                    float bloatPercent = (fizziness - bloatedThreshold) / (maximumFizziness - bloatedThreshold);

                    bubbleInstance = Managers.Audio.PlaySound(bloatedIdleSound, false, false);
                    Managers.Audio.SetSoundPitch(bubbleInstance, UnityEngine.Random.Range(0.2f, 1.0f));
                    Managers.Audio.SetSfxVolume(bubbleInstance, Mathf.Lerp(0.3f, 0.55f, bloatPercent));

                    yield return new WaitForSeconds(Random.Range(0.9f * bloatedIdleSound.length, bloatedIdleSound.length * 4.0f));
                }
                else
                {
                    yield return null;
                }
            }
        }
    }

    private void UpdateBubbleStream(Vector3 moveDir)
    {
        if (state != GroceryState.ONCONVEYOR)
        {
            // The stream points opposite the movement, so bubbles trail behind the bottle. Nothing
            // is emitted on the conveyor.
            Quaternion moveRotation = Quaternion.LookRotation(moveDir * -1.0f);
            bubbleStreamVfx.transform.rotation = moveRotation;
            bubbleStreamVfx.Emit(1);
        }
    }

    private void UpdateEyes()
    {
        // Fizziness as a fraction of the maximum, clamped into RANGE_GROW, so every level at or
        // past the danger threshold gives the same eye growth.
        float fizMax = fizziness / maximumFizziness;
        eyes.Grow_Set(RANGE_GROW.Ratio(RANGE_GROW.Clamp(fizMax)));
    }

    private void UpdateFizzinessDestruction()
    {
        if (fizziness >= maximumFizziness)
        {
            Break();
        }
    }

    public override void GotoState(GroceryState newGroceryState)
    {
        // The old state is captured before base.GotoState changes it, so a release can tell
        // whether it came from a drag.
        GroceryState curGroceryState = state;

        base.GotoState(newGroceryState);

        switch (newGroceryState)
        {
            case GroceryState.DRAGGED:
            {
                startDragTime = Time.timeSinceLevelLoad;
                break;
            }
            case GroceryState.RELEASED:
            {
                if (curGroceryState == GroceryState.DRAGGED)
                {
                    float tapTime = Time.timeSinceLevelLoad - startDragTime;

                    // Example with a 0.5 s threshold: a drag released after 0.3 s adds
                    // addedFizzinessOnTap.
                    if (tapTime < tapTimeThreshold)
                    {
                        fizziness += addedFizzinessOnTap;
                    }
                }

                Managers.Audio.StopSound(bubbleStreamSoundInstance);
                bubbleStreamSoundInstance = -1;

                // A fall after release adds to the fizziness held at release, tap bonus included.
                fallStartingFizziness = fizziness;

                break;
            }
            case GroceryState.ONCONVEYOR:
            {
                bloatAnim.enabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Breaks this bottle through the base class. When the bottle really broke, it breaks unbroken
    /// neighbours, found through the bag grid while physics is off or through an InBag-layer sphere
    /// overlap otherwise. Non-soda neighbours break before other soda, whose own Break can chain
    /// further.
    /// </summary>
    public override int Break()
    {
        int ret = 0;

        ret += base.Break();

        // If the base did not break the bottle, there is no area damage, event or splat.
        if (!groceryData.isBroken)
        {
            return ret;
        }

        List<BAG_Grocery> groceriesInRadius = null;
        List<BAG_Grocery> soda = new List<BAG_Grocery>();

        // On the conveyor or with no shift, only the bottle itself breaks.
        if (Managers.Game.currentShift != null && state != GroceryState.ONCONVEYOR)
        {
            if (Managers.Game.currentShift.bag != null && !Managers.Game.currentShift.bag.physicsActive)
            {
                groceriesInRadius = Managers.Game.currentShift.bag.grid.GetGroceriesInRadius(this, destructionRadius);
            }
            else
            {
                groceriesInRadius = new List<BAG_Grocery>();

                Bounds destroyBounds = new Bounds();
                GetRendererBounds(out destroyBounds);

                Collider[] collides = Physics.OverlapSphere(destroyBounds.center, destructionRadiusPhysics);
                for (int i = 0; i < collides.Length; i++)
                {
                    if (collides[i].gameObject.layer == LayerMask.NameToLayer("InBag"))
                    {
                        Transform part = collides[i].transform;

                        // hop backwards in levels until we find a BAG_Grocery that we know about, which indicates a dude we want
                        while (part != null)
                        {
                            BAG_Grocery grocery = part.GetComponent<BAG_Grocery>();

                            if (grocery != null && !groceriesInRadius.Contains(grocery))
                            {
                                groceriesInRadius.Add(grocery);
                                break;
                            }

                            part = part.parent;
                        }
                    }
                }
            }

            // Remove other soda
            for (int i = groceriesInRadius.Count - 1; i >= 0; i--)
            {
                if (groceriesInRadius[i].groceryData.groceryType == GroceryType.SODA)
                {
                    soda.Add(groceriesInRadius[i]);
                    groceriesInRadius.RemoveAt(i);
                }
            }

            // count starts at 1 for this bottle and adds what each chained Break returns, for the
            // achievement. ret counts direct breaks plus the base result. Example: three
            // neighbours each returning 1 give a count of 4.
            int count = 1;
            for (int i = 0; i < groceriesInRadius.Count; i++)
            {
                if (!groceriesInRadius[i].groceryData.isBroken)
                {
                    count += groceriesInRadius[i].Break();
                    ret++;
                }
            }
            for (int i = 0; i < soda.Count; i++)
            {
                if (!soda[i].groceryData.isBroken)
                {
                    count += soda[i].Break();
                    ret++;
                }
            }


            if (count >= AchievementManager.instance.achGameFizzyExplodeDamage.groceriesToExplode)
            {
                AchievementManager.instance.achGameFizzyExplodeDamage.Increment(1);
            }

            EventManager.FireEvent(new EventBase(EventKind.EventFizzyDestructionCombo, ret));

            LeaveSplat();
        }

        return ret;
    }

    /// <summary>
    /// Loops must stop once the bottle is destructed.
    /// </summary>
    public override void Destruct()
    {
        base.Destruct();

        StopAllAudio();
    }

    public int GetDestroyedGroceries()
    {
        return groceriesDestroyed;
    }

    /// <summary>
    /// Sets the level without reclassifying it. The next gameplay Update updates the state and
    /// visuals.
    /// </summary>
    public void SetFizziness(float pFizziness)
    {
        fizziness = pFizziness;
    }

    public float GetFizziness()
    {
        return fizziness;
    }

    /// <summary>
    /// Places the splat at the bottle's render centre, 1 unit further back in z with a random ±0.5
    /// y, parented to the bag. It is then shifted so that its renderer bounds stay within the
    /// grid's vertical extent.
    /// </summary>
    private void LeaveSplat()
    {
        if (sodaSplatPrefab != null)
        {
            Bounds bounds = new Bounds();
            GetRendererBounds(out bounds);

            GameObject splat = Instantiate(sodaSplatPrefab, bounds.center, Quaternion.identity) as GameObject;
            Util.SetLayerRecursively(splat, gameObject.layer);

            var splatPos = splat.transform.position;

            //move it behind the groceries
            splatPos.z += 1;

            float yOffset = Random.Range(-0.5f, 0.5f);
            splatPos.y += yOffset;

            splat.transform.parent = Managers.Game.currentShift.bag.transform;
            splat.transform.position = splatPos;
            splat.transform.localScale = transform.localScale;

            Bounds gridBounds = Managers.Game.currentShift.grid.GetGridBounds();
            Bounds splatBounds = splat.GetComponentInChildren<Renderer>().bounds;

            if (gridBounds.max.y < splatBounds.max.y)
            {
                float diff = splatBounds.max.y - gridBounds.max.y;
                splatPos.y -= diff;
            }

            if (gridBounds.min.y > splatBounds.min.y)
            {
                // diff is negative here, so subtracting it moves the splat up. A splat minimum of
                // -0.3 against a grid minimum of 0 moves it up 0.3.
                float diff = splatBounds.min.y - gridBounds.min.y;
                splatPos.y -= diff;
            }

            splat.transform.position = splatPos;

            Managers.Game.currentShift.bag.AddDecal(splat);
        }
    }

    private void WorryNearbyGroceries()
    {
        // Nervous expressions are forced only above dangerThreshold and only through the grid, so
        // nothing happens while bag physics is active.
        if (fizziness > dangerThreshold)
        {
            List<BAG_Grocery> groceriesInRadius = null;

            if (!Managers.Game.currentShift.bag.physicsActive)
            {
                groceriesInRadius = Managers.Game.currentShift.bag.grid.GetGroceriesInRadius(this, destructionRadius);

                for (int i = 0; i < groceriesInRadius.Count; i++)
                {
                    groceriesInRadius[i].fragility.ForceNervousExpression();
                }
            }
        }
    }

    /// <summary>
    /// Handles are paused but kept, so ResumeAllAudio can pick up the same instances.
    /// </summary>
    public override void PauseAllAudio()
    {
        base.PauseAllAudio();

        if (bloatedIdleSoundInstance != -1)
        {
            Managers.Audio.PauseSound(bloatedIdleSoundInstance);
        }

        if (dangerIdleSoundInstance != -1)
        {
            Managers.Audio.PauseSound(dangerIdleSoundInstance);
        }

        if (dangerDrumSoundInstance != -1)
        {
            Managers.Audio.PauseSound(dangerDrumSoundInstance);
        }

        if (timeBombIdleSoundInstance != -1)
        {
            Managers.Audio.PauseSound(timeBombIdleSoundInstance);
        }

        if (bubbleStreamSoundInstance != -1)
        {
            Managers.Audio.PauseSound(bubbleStreamSoundInstance);
        }
    }

    public override void ResumeAllAudio()
    {
        base.ResumeAllAudio();

        if (bloatedIdleSoundInstance != -1)
        {
            Managers.Audio.ResumeSound(bloatedIdleSoundInstance);
        }

        if (dangerIdleSoundInstance != -1)
        {
            Managers.Audio.ResumeSound(dangerIdleSoundInstance);
        }

        if (dangerDrumSoundInstance != -1)
        {
            Managers.Audio.ResumeSound(dangerDrumSoundInstance);
        }

        if (timeBombIdleSoundInstance != -1)
        {
            Managers.Audio.ResumeSound(timeBombIdleSoundInstance);
        }

        if (bubbleStreamSoundInstance != -1)
        {
            Managers.Audio.ResumeSound(bubbleStreamSoundInstance);
        }
    }

    /// <summary>
    /// Stops each loop and resets its handle to -1. The this != null test skips StopCoroutine once
    /// Unity has destroyed the object.
    /// </summary>
    public override void StopAllAudio()
    {
        base.StopAllAudio();

        if (bloatedIdleSoundInstance != -1)
        {
            Managers.Audio.StopSound(bloatedIdleSoundInstance);
            bloatedIdleSoundInstance = -1;
        }
        if (this != null)
        {
            StopCoroutine("FizzyIdleBubbles");
        }

        if (dangerIdleSoundInstance != -1)
        {
            Managers.Audio.StopSound(dangerIdleSoundInstance);
            dangerIdleSoundInstance = -1;
        }

        if (dangerDrumSoundInstance != -1)
        {
            Managers.Audio.StopSound(dangerDrumSoundInstance);
            dangerDrumSoundInstance = -1;
        }

        if (timeBombIdleSoundInstance != -1)
        {
            Managers.Audio.StopSound(timeBombIdleSoundInstance);
            timeBombIdleSoundInstance = -1;
        }

        if (bubbleStreamSoundInstance != -1)
        {
            Managers.Audio.StopSound(bubbleStreamSoundInstance);
            bubbleStreamSoundInstance = -1;
        }
    }
}
