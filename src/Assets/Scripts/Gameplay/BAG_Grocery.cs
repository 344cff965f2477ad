/*
 * Runs one grocery piece through conveyor, drag, placement in the bag grid and the physics-driven
 * bag check, and handles its visuals, audio and breakage along the way. Awake caches components
 * and reads the facing from the transform's z rotation. It then builds the shape and pivot offsets
 * from the child AABounds. During PLACEMENT, Update drops a released grocery one unit at a time
 * while claiming and freeing cells through the shift's grid. In BAGCHECK and RESULTS, FixedUpdate
 * pushes a rigidbody with the grocery's own gravity vector instead. GotoState, SetGoldState and
 * Break change shared state such as layers, fragility, materials and bag or conveyor lists, and
 * the rotation methods recompute the pivot offsets themselves after turning.
 */
using UnityEngine;
using System.Collections;

// Base class for all groceries. Holds ability to select and find out about state and 
// orientation.
public class BAG_Grocery : MonoBehaviour
{
    /// <summary>
    /// When true, Start leaves collider sets alone, and FixedUpdate and OnBagCheckStarted ignore
    /// the rigidbody; RemoveFromBag sets it.
    /// </summary>
    public bool notGameplayRelated; // is this only for display purposes?
    public GroceryData groceryData;

    public Renderer bodyRenderer;
    public Renderer faceRenderer;

    /// <summary>
    /// Counted down by Time.deltaTime in UpdateFalling; while it is positive a released grocery
    /// does not begin dropping, and entering DRAGGED zeroes it.
    /// </summary>
    public float gravityDelay; // how long to wait before applying grav

    [HideInInspector]
    public BAG_Fragility fragility;
    [HideInInspector]
    public BAG_GroceryAnim groceryAnim;
    [HideInInspector]
    public BAG_GroceryDebug groceryDebug;
    [HideInInspector]
    public Transform _transform; // the grocery's transform component

    // local instance of placement bounds for everything in this grocery
    private AABounds[] placementBounds;

    [HideInInspector]
    public Collider[] baggingColliders;

    [HideInInspector]
    public GroceryState state; // current state
    [HideInInspector]
    public GroceryFrenzyState frenzyState; // if it is a special gold grocer
    [HideInInspector]
    public bool isBagged; // is in the bag or not
    [HideInInspector]
    public bool isLastGrocery; // was this grocery just added to the bag?
    [HideInInspector]
    public bool falling; // is falling or not
    /// <summary>
    /// Whole rows finished in the current drop; reset to 0 when a drop begins or a drag starts,
    /// then handed to GroceryFell on landing.
    /// </summary>
    [HideInInspector]
    public int fallDistance; // current distance fallen (rows)
    /// <summary>
    /// Only y is used; StepGroceryFall makes it positive and growing, so OnBagCheckStarted negates
    /// it to keep a mid-drop grocery moving down.
    /// </summary>
    protected Vector3 fallVelocity; // falling velocity
    /// <summary>
    /// Always one unit below the position where the current row step began.
    /// </summary>
    protected Vector3 fallTargetPosition; // where this grocery intends to go
    protected Vector3 fallStartPosition; // where this grocery started to fall from

    [HideInInspector]
    public bool doingGlowEffect; // are we doing the glow effect

    // collision over the conveyor stuff
    [HideInInspector]
    public Vector3 gravity; // the amount of gravity for this grocery

    /// <summary>
    /// Pivot minus the min corner of the combined placement bounds, with z flattened; pivot (2,3,0)
    /// and min (1,1,-0.5) give (1,2,0).
    /// </summary>
    [HideInInspector]
    public Vector3 lowerLeftToTransform; // in world
    /// <summary>
    /// Pivot minus the bounds center, with z flattened, so the two point-conversion helpers can
    /// move between center and pivot.
    /// </summary>
    [HideInInspector]
    public Vector3 centerToTransform; // in world

    [HideInInspector]
    public Vector3 conveyorPosition;
    [HideInInspector]
    public Orientation conveyorOrientation;
    [HideInInspector]
    public Bounds conveyorBounds;

    [HideInInspector]
    public bool visited; // is this grocery visited in the grid
    [HideInInspector]
    public bool valid; // is this grocery valid in the grid
    [HideInInspector]
    public bool includeInMatching = true; // should this grocer be ignored when checking for matches?

    // idle timer for face animations
    private float idleTimer;
    /// <summary>
    /// Seconds until the next idle roll; Start seeds it with the integer Random.Range overload, so
    /// it begins at a whole value from 0 to 4.
    /// </summary>
    private float idleWaitTime;

    /// <summary>
    /// -1 means no gold loop is playing; SetGoldState stores the handle, and StopAllAudio or the
    /// NORMAL case reset it.
    /// </summary>
    private int goldIdleSoundInstance = -1;
    /// <summary>
    /// Body material saved before a gold material replaces it, and put back when the grocery
    /// returns to NORMAL.
    /// </summary>
    private Material normalBodyMaterial;
    private GameObject goldVFX;

    protected virtual void Awake ()
    {
        tag = "Grocery";
        // setup all the grocery data
        groceryData.Init( this );

        // grab all components
        fragility = GetComponent<BAG_Fragility>();
        groceryAnim = GetComponent<BAG_GroceryAnim>();
        _transform = GetComponent<Transform>();

        // grab bounds from placeables only
        placementBounds = GetComponentsInChildren<AABounds>();

        // Placement bounds must already be gathered here, since the shape and offset steps below
        // read them.
        DetectGroceryOrientation();

        CalculateGroceryShape();
        CalculateTransformOffsets ();

        // add debugging skeleton grid
        if ( Settings.Debug.showWeight && groceryDebug == null )
        {
            // Adds the debug view only when the setting is on and no instance is already assigned.
            groceryDebug = gameObject.AddComponent<BAG_GroceryDebug>();
        }
    }

    protected virtual void Start ()
    {
        // With no shift or a display-only grocery, the colliders stay as authored; otherwise only
        // released groceries during bag check get a rigidbody.
        if (Managers.Game.currentShift != null && !notGameplayRelated)
        {
            if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK && state == GroceryState.RELEASED)
            {
                SetPhysics ( true );
            }
            else
            {
                SetPhysics ( false );
            }
        }

        idleWaitTime = Random.Range(0, 5);
    }

    protected virtual void OnEnable()
    {
        // Each listener added here is removed in OnDisable, so disabled groceries stop reacting to
        // pause and state events.
        EventManager.AddListener ( OnGamePaused, EventKind.EventGamePaused );
        EventManager.AddListener ( OnGameStateChanged, EventKind.EventGameStateChanged );
        EventManager.AddListener ( OnBagCheckFinished , EventKind.EventBagCheckFinished );
        EventManager.AddListener ( OnBagCheckStarted , EventKind.EventBagCheckStarted );
    }

    protected virtual void OnDisable()
    {
        EventManager.RemoveListener ( OnGamePaused, EventKind.EventGamePaused );
        EventManager.RemoveListener ( OnGameStateChanged, EventKind.EventGameStateChanged );
        EventManager.RemoveListener ( OnBagCheckFinished , EventKind.EventBagCheckFinished );
        EventManager.RemoveListener ( OnBagCheckStarted , EventKind.EventBagCheckStarted );
    }

    protected virtual void Update()
    {
        // Falling advances only in PLACEMENT, while face animations update every frame in any
        // state.
        if ( Managers.Game.currentShift != null &&
             Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT )
        {
            UpdateFalling();
        }

        UpdateAnimations();
    }

    // euler-step physics simulation here
    private void FixedUpdate()
    {
        if (Managers.Game.currentShift != null)
        {
            // Physics is driven only in BAGCHECK and RESULTS; in other states the rigidbody gets
            // no custom gravity.
            if (Managers.Game.currentShift.gameplayState == GameplayState.BAGCHECK || Managers.Game.currentShift.gameplayState == GameplayState.RESULTS)
            {
                if (rigidbody != null && !notGameplayRelated)
                {
                    // apply gravity force of the grocery
                    rigidbody.AddForce(gravity, ForceMode.Acceleration);

                    // Compares squared speed with groceryData.sqMaxVel to avoid a square root,
                    // then rescales the velocity to length maxVelocity, keeping its direction.
                    if (rigidbody.velocity.sqrMagnitude > groceryData.sqMaxVel)
                    {
                        rigidbody.velocity = rigidbody.velocity.normalized * groceryData.maxVelocity;
                    }
                }
            }
        }
    }

    private void OnBagCheckStarted( EventBase evt )
    {
        if ( rigidbody != null && !notGameplayRelated )
        {
            // Hands the grid drop over to the physics engine: the body becomes dynamic and keeps
            // the downward speed it had while stepping.
            rigidbody.isKinematic = false;
            rigidbody.velocity = -fallVelocity;
        }
    }

    protected void OnGamePaused ( EventBase evt )
    {
        // userInfo must carry a boxed bool; true pauses the gold loop and false resumes it.
        if ( (bool)evt.userInfo == true )
        {
            PauseAllAudio();
        }
        else
        {
            ResumeAllAudio();
        }
    }

    private void OnGameStateChanged ( EventBase evt )
    {
        // Any game state change, like the end of bag check below, silences the gold loop.
        StopAllAudio();
    }

    private void OnBagCheckFinished ( EventBase evt )
    {
        StopAllAudio();
    }

    // these two can be overridden by the derived class
    protected virtual void GroceryStartedFalling ()
    {

    }
    /// <summary>
    /// Impact reaction needs a released grocery, a drop of at least three rows and an upright
    /// facing; a two-row drop plays nothing.
    /// </summary>
    protected virtual void GroceryFell ( int distance )
    {
        if (state == GroceryState.RELEASED && distance > 2)
        {
            if (groceryAnim != null)
            {
                if (groceryData.orientation == Orientation.UP) 
                {
                    groceryAnim.PlayFaceBodyAnim(ReactionType.FallImpact);
                }
            }
        }
    }

    private void UpdateAnimations()
    {
        if (groceryAnim != null)
        {
            // Any facing other than UP keeps the Dizzy face playing; this is checked every frame.
            if (groceryData.orientation == Orientation.UP)
            {
                groceryAnim.StopFaceAnim(ReactionType.Dizzy);
            }
            else
            {
                groceryAnim.PlayFaceAnim(ReactionType.Dizzy);
            }

            idleTimer += Time.deltaTime;
            // After the first wait, a roll happens every second, and Random.value above 0.8 plays
            // the idle eye animation about one time in five.
            if (idleTimer >= idleWaitTime)
            {
                float timeoutCheck = Random.value;
                if (timeoutCheck > 0.8f)
                {
                    groceryAnim.PlayEyeAnim(ReactionType.Idle, false);
                }

                idleTimer = 0;
                idleWaitTime = 1f;
            }
        }
    }

    private void UpdateFalling()
    {
        // The countdown frame skips falling entirely; with 0.05 s left and 0.033 s frames, the
        // delay drops to 0.017, then -0.016, and the drop starts on the third frame.
        if (Managers.Game.currentShift != null &&
            Managers.Game.currentShift.gameplayState == GameplayState.PLACEMENT &&
            gravityDelay > 0)
        {
            gravityDelay -= Time.deltaTime;
        }
        else
        {
            // falling logic
            if (state == GroceryState.RELEASED)
            {
                // A new drop starts only when the grid has room below, and the target cell is
                // reserved before falling is set.
                if (!falling)
                {
                    if (Managers.Game.currentShift.grid.CanDropDown(this))
                    {
                        fallStartPosition = _transform.position;
                        fallTargetPosition = _transform.position;
                        fallTargetPosition.y -= 1;
                        fallVelocity = Vector3.zero;

                        Managers.Game.currentShift.grid.ReserveDropSpace(this);
                        fallDistance = 0;
                        falling = true;

                        GroceryStartedFalling();
                    }
                }

                if (falling)
                {
                    // True means the current one-unit step is complete, so one more row is
                    // counted.
                    if (StepGroceryFall())
                    {                        
                        fallDistance++;

                        // Room remains, so the target moves one unit lower and the reservation is
                        // released and re-made for it; fallVelocity is kept, so speed keeps
                        // building across rows.
                        if (Managers.Game.currentShift.grid.CanDropDown(this))
                        {
                            fallTargetPosition = _transform.position;
                            fallTargetPosition.y -= 1;
                            Managers.Game.currentShift.grid.ClearReservedDropSpace(this);
                            Managers.Game.currentShift.grid.ReserveDropSpace(this);
                        }
                        else
                        {
                            // Landing snaps exactly to the target, aligns to the grid, reacts,
                            // frees the reservation and then tells the grid to recheck.
                            _transform.position = fallTargetPosition;
                            Managers.Game.currentShift.grid.SnapGroceryToGrid(this, false, true);

                            GroceryFell(fallDistance);

                            Managers.Game.currentShift.grid.ClearReservedDropSpace(this);
                            Managers.Game.currentShift.grid.GridHasChanged();

                            fallVelocity = Vector3.zero;
                            falling = false;
                        }
                    }
                }
            }
        }
    }

    // steps the grocery smoothly down one until it reaches the target position
    // returns true when it reaches the target position
    private bool StepGroceryFall()
    {
        // Subtracting a downward 120 units/s² makes fallVelocity.y grow positive each frame; at a
        // 0.02 s frame the first step is 2.4 × 0.02 = 0.048 units.
        Vector3 fallAcceleration = new Vector3(0, -120f, 0);
        fallVelocity -= fallAcceleration * Time.deltaTime;

        // step towards target position
        _transform.position = Vector3.MoveTowards(_transform.position, fallTargetPosition, fallVelocity.y * Time.deltaTime);
        // Exact equality works because MoveTowards returns the target itself once it is within the
        // step distance.
        if (_transform.position == fallTargetPosition)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// After the delay, swaps the body to a fresh glow material carrying the same texture. It
    /// chains pulseCount gray-to-white-to-gray fades, then restores the saved material and destroys
    /// the temporary one. With 2 pulses of 0.5 s, fades start at 0, 0.25, 0.5 and 0.75 s.
    /// </summary>
    private IEnumerator DoGlowEffect(int pulseCount, float pulseDuration, float delay, GroceryCallback effectDone)
    {
        yield return new WaitForSeconds(delay);

        // hijack the grocery's material to create a glow effect
        Texture bodyTexture = bodyRenderer.material.mainTexture;
        // Kept so the original body material can be restored when the pulses end.
        Material bodyMaterial = bodyRenderer.material;
        Material glowMaterial = new Material(Settings.Gameplay.glowEffectMaterial);
        bodyRenderer.material = glowMaterial;
        bodyRenderer.material.mainTexture = bodyTexture;
        bodyRenderer.material.SetColor("_Color", Color.gray);

        float pulseDurationHalf = pulseDuration * 0.5f;
        float delayValue = 0;
        for (int i = 0; i < pulseCount; i++)
        {
            FadeMaterial effect = FadeMaterial.Do(bodyRenderer.material, EZAnimation.ANIM_MODE.FromTo, Color.gray, Color.white, EZAnimation.linear, pulseDurationHalf, delayValue, null, null);
            // Stops these fades from advancing while the game is paused.
            effect.UpdateWhenPaused = false;
            delayValue += pulseDurationHalf;

            effect = FadeMaterial.Do(bodyRenderer.material, EZAnimation.ANIM_MODE.FromTo, Color.white, Color.gray, EZAnimation.linear, pulseDurationHalf, delayValue, null, null);
            effect.UpdateWhenPaused = false;
            delayValue += pulseDurationHalf;
        }

        // Waits exactly as long as all chained fades, since each pulse adds two halves of
        // pulseDuration.
        yield return new WaitForSeconds((pulseCount * pulseDuration));
        bodyRenderer.material = bodyMaterial;
        Destroy(glowMaterial);
        doingGlowEffect = false;

        if (effectDone != null)
        {
            effectDone( this );
        }
    }

    // Called to change the state of the grocery
    public virtual void GotoState( GroceryState newGroceryState )
    {
        // Re-entering the current state is a no-op, so side effects such as the conveyor start and
        // reservation clearing happen only on real transitions.
        if (newGroceryState == state)
        {
            return;
        }

        switch (newGroceryState)
        {
            // States without a case here are only recorded by the assignment after the switch.
            case GroceryState.ONCONVEYOR:
            {
                Util.SetLayerRecursively(gameObject, "OnConveyor");
                fragility.fragilityEnabled = false;
                SetColor(Color.gray);
                break;
            }
            case GroceryState.DRAGGED:
            {
                Util.SetLayerRecursively( gameObject, "InBag" );
                if (groceryData.isBroken)
                {
                    fragility.fragilityEnabled = false;
                }
                else
                {
                    fragility.fragilityEnabled = true;
                }

                // grocers on the conveyor can fall into your bag
                if (state == GroceryState.ONCONVEYOR)
                {
                    Managers.Game.currentShift.conveyor.ForceConveyorStart();
                }

                Managers.Game.currentShift.grid.ClearReservedDropSpace( this ); // remove it from the future drop position
                falling = false; // stop falling
                fallDistance = 0;
                // With the delay cleared, the grocery can begin dropping on the first placement
                // frame after release.
                gravityDelay = 0;

                break;
            }
            case GroceryState.RELEASED:
            {
                Util.SetLayerRecursively(gameObject, "InBag");
                if (groceryData.isBroken)
                {
                    fragility.fragilityEnabled = false;
                }
                else
                {
                    fragility.fragilityEnabled = true;
                }

                Managers.Game.currentShift.grid.GridHasChanged(); // force grid to update valid moves
                break;
            }
        }
        state = newGroceryState;
    }

    public void SetGoldState ( GroceryFrenzyState newFrenzyState , Material goldMaterial )
    {
        // Repeated requests are ignored, so the gold VFX and looping sound are not spawned twice.
        if ( frenzyState == newFrenzyState )
        {
            return;
        }

        frenzyState = newFrenzyState;

        switch ( newFrenzyState )
        {
            case GroceryFrenzyState.NORMAL:
            {
                // Restores only if a gold material was swapped in earlier.
                if ( normalBodyMaterial != null )
                {
                    bodyRenderer.material = normalBodyMaterial;
                }
                Destroy(goldVFX);
                SetColor(Color.gray);
                Managers.Audio.StopSound(goldIdleSoundInstance );
                goldIdleSoundInstance = -1;
                break;
            }
            case GroceryFrenzyState.GOLD:
            {
                if ( goldMaterial != null )
                {
                    normalBodyMaterial = bodyRenderer.material;
                    bodyRenderer.material = goldMaterial;
                }

                // Spawned at the center of the combined placement bounds and parented so it
                // follows the grocery.
                GameObject vfx = Instantiate ( FrenzyMode.inst.resources.goldGroceryVFX , GetColliderBounds().center , Quaternion.identity ) as GameObject;
                vfx.transform.parent = _transform;
                goldVFX = vfx;
                // The loop handle is stored so pause, resume and stop can reach it.
                goldIdleSoundInstance = Managers.Audio.PlaySound(FrenzyMode.inst.resources.goldGroceryIdleSfx, true, true);
                break;
            }
        }
    }

    /// <summary>
    /// Returns 1 when the grocery actually breaks and 0 otherwise. An already broken grocery never
    /// breaks again. Off the conveyor, it breaks only while fragility is enabled. On the conveyor
    /// it breaks even though GotoState disables fragility there.
    /// </summary>
    public virtual int Break()
    {
        bool broken = true;

        if (groceryData.isBroken)
        {
            broken = false;
        }

        if (state != GroceryState.ONCONVEYOR && !fragility.fragilityEnabled)
        {
            broken = false;
        }

        if (broken)
        {
            groceryData.isBroken = true;
            // Records the center point, not the pivot, converted via centerToTransform.
            groceryData.lastPosition = TransformToCenterPoint ( transform.position );

            // A grocery broken while held is released from the drag before it is removed.
            if ( state == GroceryState.DRAGGED )
            {
                Managers.GroceryDrag.StopDragging();
            }

            EventManager.FireEvent(new EventGroceryBroken( groceryData ) );

            if ( fragility.brokenSound != null )
            {
                Managers.Audio.PlaySound(fragility.brokenSound );
            }

            fragility.PlayBrokenGroceryVFX ();
            fragility.SpawnBrokenGrocery ();

            AchievementManager.instance.achGameObjectsDestroyed.Increment ( 1 );
            
            // destroy and remove from bag/conveyor
            Destruct();

            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Stops audio and removes the data from the bag's list and this grocery from the conveyor,
    /// each only when the shift and that object exist. Removal is deferred through
    /// fragility.shouldBeDestroyed rather than an immediate Destroy.
    /// </summary>
    public virtual void Destruct()
    {
        StopAllAudio ();

        // remove from bag
        if ( Managers.Game.currentShift != null && Managers.Game.currentShift.bag != null )
        {
            Managers.Game.currentShift.bag.bagData.groceries.Remove ( groceryData );
        }
        
        // remove from conveyor
        if ( Managers.Game.currentShift != null && Managers.Game.currentShift.conveyor != null )
        {
            Managers.Game.currentShift.conveyor.RemoveGrocery ( this );
        }

        // destroy at end of frame
        if ( fragility != null )
        {
            fragility.shouldBeDestroyed = true;
        }
    }

    /// <summary>
    /// Marks the grocery display-only before removal, so the physics code in FixedUpdate and
    /// OnBagCheckStarted skips it afterwards.
    /// </summary>
    public void RemoveFromBag ()
    {
        notGameplayRelated = true;
        if ( Managers.Game.currentShift != null && Managers.Game.currentShift.bag != null )
        {
            Managers.Game.currentShift.bag.RemoveGrocery ( this );
        }
    }

    /// <summary>
    /// Reading Renderer.material gives this renderer its own material instance, so the tint affects
    /// only this grocery; a null renderer is skipped.
    /// </summary>
    public void SetColor( Color color )
    {
        if ( faceRenderer != null )
        {
            faceRenderer.material.color = color;
        }

        if( bodyRenderer != null )
        {
            bodyRenderer.material.color = color;
        }
    }

    /// <summary>
    /// Ignores the call while a glow is running and defaults to 2 pulses of 0.5 s each.
    /// </summary>
    public void PerformGlowEffect( float delay )
    {
        if (!doingGlowEffect)
        {
            doingGlowEffect = true;
            StartCoroutine ( DoGlowEffect( 2, 0.5f, delay, null ) );
        }
    }

    /// <summary>
    /// Unlike the overload above, this one starts a new glow even if one is already running.
    /// </summary>
    public void PerformGlowEffect(int pulseCount, float pulseDuration, float delay, GroceryCallback effectDone)
    {
        doingGlowEffect = true;
        StartCoroutine(DoGlowEffect(pulseCount, pulseDuration, delay, effectDone));
    }

    public virtual void PauseAllAudio() 
    {
        Managers.Audio.PauseSound(goldIdleSoundInstance);
    }

    public virtual void ResumeAllAudio() 
    {
        Managers.Audio.ResumeSound(goldIdleSoundInstance);
    }

    public virtual void StopAllAudio() 
    {
        Managers.Audio.StopSound(goldIdleSoundInstance);
        goldIdleSoundInstance = -1;
    }

    /// <summary>
    /// Switches between the child collider sets tagged Collision_Dynamic and Collision_Placement.
    /// Turning on adds or reuses a rigidbody set up for planar motion; turning off destroys the
    /// rigidbody, which Unity removes at the end of the frame.
    /// </summary>
    public void SetPhysics(bool turnOn)
    {
        string activeTag;
        string inactiveTag;
        if (turnOn)
        {
            activeTag = "Collision_Dynamic";
            inactiveTag = "Collision_Placement";
            if (rigidbody == null)
            {
                gameObject.AddComponent<Rigidbody>();
            }

            // Freezes z position and x/y rotation so the body only slides and spins in the bag
            // plane.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.isKinematic = false;
            // Off because FixedUpdate applies the grocery's own gravity vector instead.
            rigidbody.useGravity = false;
            rigidbody.mass = 1.0f;
        }
        else
        {
            activeTag = "Collision_Placement";
            inactiveTag = "Collision_Dynamic";
            if (rigidbody != null)
            {
                Destroy(rigidbody);
            }
        }

        // Only direct children are checked for tags, but activation changes apply to their whole
        // subtree.
        foreach ( Transform child in transform )
        {
            if ( child.tag == activeTag )
            {
                child.gameObject.SetActiveRecursively ( true );
            }

            if ( child.tag == inactiveTag )
            {
                child.gameObject.SetActiveRecursively ( false );
            }
        }
    }

    public void ExplodeFromBag()
    {
        // Random launch after doubling: x in [-8, 8], y in [6, 24] and z fixed at -10, with 10
        // units of spin per axis.
        ExplodeFromBag ( new Vector3(Random.Range ( -4f, 4f ), Random.Range ( 3f, 12f ), -5) * 2f, new Vector3 ( 10, 10, 10 ) );
    }

    public void ExplodeFromBag( Vector3 force, Vector3 torque)
    {
        SetPhysics ( true );
        
        // Clears all constraints and turns on Unity gravity so the grocery tumbles freely;
        // VelocityChange ignores mass.
        Util.SetLayerRecursively(gameObject, "Perspective");
        rigidbody.constraints = RigidbodyConstraints.None;
        rigidbody.useGravity = true;
        rigidbody.AddForce(force, ForceMode.VelocityChange);
        rigidbody.AddTorque(torque, ForceMode.VelocityChange);
    }

    public void RotateClockwise()
    {
        // we need to rotate around the center of this object
        // everything is setup like it is facing up by default then it rotates
        // around its center point
        Bounds centerPoint = GetColliderBounds();
        // Turns about the bounds center rather than the pivot; the pivot moves relative to the
        // bounds, so the offsets are recomputed right after.
        transform.RotateAround(centerPoint.center, Vector3.forward, -90);
        CalculateTransformOffsets();

        // up
        if (groceryData.orientation == Orientation.UP)
        {
            groceryData.orientation = Orientation.RIGHT;
        }
        // right
        else if (groceryData.orientation == Orientation.RIGHT)
        {
            groceryData.orientation = Orientation.DOWN;
        }
        // down
        else if (groceryData.orientation == Orientation.DOWN)
        {
            groceryData.orientation = Orientation.LEFT;
        }
        // left
        else if (groceryData.orientation == Orientation.LEFT)
        {
            groceryData.orientation = Orientation.UP;
        }
    }

    public void RotateCounterclockwise()
    {
        // we need to rotate around the center of this object
        // everything is setup like it is facing up by default then it rotates
        // around its center point
        Bounds centerPoint = GetColliderBounds();
        transform.RotateAround(centerPoint.center, Vector3.forward, 90);
        CalculateTransformOffsets();

        // up
        if (groceryData.orientation == Orientation.UP)
        {
            groceryData.orientation = Orientation.LEFT;
        }
        // right
        else if (groceryData.orientation == Orientation.RIGHT)
        {
            groceryData.orientation = Orientation.UP;
        }
        // down
        else if (groceryData.orientation == Orientation.DOWN)
        {
            groceryData.orientation = Orientation.RIGHT;
        }
        // left
        else if (groceryData.orientation == Orientation.LEFT)
        {
            groceryData.orientation = Orientation.DOWN;
        }
    }

    /// <summary>
    /// Sets an absolute rotation about the pivot, unlike the Rotate methods, which turn about the
    /// center. It uses the same angle map that DetectGroceryOrientation reads: 90 is LEFT and 270
    /// is RIGHT.
    /// </summary>
    public void SetOrientation(Orientation newOrientation)
    {
        groceryData.orientation = newOrientation;
        switch (newOrientation)
        {
            case Orientation.UP:
                transform.rotation = Quaternion.identity;
                break;
            case Orientation.DOWN:
                transform.rotation = Quaternion.Euler(0, 0, 180);
                break;
            case Orientation.RIGHT:
                transform.rotation = Quaternion.Euler(0, 0, 270);
                break;
            case Orientation.LEFT:
                transform.rotation = Quaternion.Euler(0, 0, 90);
                break;
        }

        CalculateTransformOffsets();
    }

    public void CalculateGroceryShape()
    {
        // With no placement bounds, the shape in groceryData is left as it was.
        if (placementBounds.Length > 0)
        {
            groceryData.CalculateGroceryShape (placementBounds);
        }
    }

    public void CalculateTransformOffsets()
    {
        Bounds b = GetColliderBounds();
        lowerLeftToTransform = transform.position - b.min;
        lowerLeftToTransform.z = 0;

        centerToTransform = transform.position - b.center;
        centerToTransform.z = 0;
    }

    public Vector3 CenterToTransformPoint ( Vector3 centerPoint )
    {
        // Inverse of TransformToCenterPoint; with centerToTransform (0.5, -1, 0), center (3, 4, 0)
        // maps to pivot (3.5, 3, 0).
        return centerPoint + centerToTransform;
    }

    public Vector3 TransformToCenterPoint ( Vector3 transformPoint )
    {
        return transformPoint - centerToTransform;
    }

    public Bounds GetColliderBounds ()
    {
        // With no placement bounds, this returns a zero-size Bounds at the origin; the ref
        // overload below instead leaves the caller's value untouched.
        Bounds bounds = new Bounds();
        if (placementBounds.Length > 0)
        {
            bounds = placementBounds[0].GetBounds ();
            for ( int i = 1; i < placementBounds.Length; i++ )
            {
                bounds.Encapsulate ( placementBounds[i].GetBounds () );
            }
        }

        return bounds;
    }

    public void GetColliderBounds( ref Bounds bounds )
    {
        if ( placementBounds.Length > 0 )
        {
            bounds = placementBounds[0].GetBounds ();
            for ( int i = 1; i < placementBounds.Length; i++ )
            {
                bounds.Encapsulate ( placementBounds[i].GetBounds () );
            }
        }
    }

    public AABounds[] GetAABounds()
    {
        // Returns the grocery's own array, so callers share it with GetColliderBounds.
        return placementBounds;
    }

    public void GetRendererBounds( out Bounds bounds )
    {
        bounds = bodyRenderer.bounds;
    }

    // figures out which way the grocery is facing
    private void DetectGroceryOrientation()
    {
        Vector3 euler = transform.rotation.eulerAngles;
        // eulerAngles.z lies in [0, 360); rounding absorbs float noise such as 89.9997 becoming
        // 90. Any other angle leaves the orientation already in groceryData.
        int angle = Mathf.RoundToInt(euler.z);
        if (angle == 0)
        {
            groceryData.orientation = Orientation.UP;
        }
        else if (angle == 90)
        {
            groceryData.orientation = Orientation.LEFT;
        }
        else if (angle == 180)
        {
            groceryData.orientation = Orientation.DOWN;
        } 
        else if (angle == 270)
        {
            groceryData.orientation = Orientation.RIGHT;
        }
    }
}
