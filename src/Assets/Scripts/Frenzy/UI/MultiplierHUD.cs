/*
 * Shows the frenzy score multiplier as a HUD that slides in from the top of the screen and plays a
 * short animation sequence whenever the multiplier rises. NextMultiplier is the main entry point:
 * it starts the flying multiplier effect through SetMultiplierLabel and, in parallel, pulses the
 * group name label, which rolls the MultiplierRoller to a new group while the label is shrunk to
 * zero. The multipliers 2, 4 and 8 each map to one slot in the toggle, colour and effect-prefab
 * arrays. Show and Hide move the whole HUD between two positions computed in Awake.
 */
using UnityEngine;

public class MultiplierHUD : MonoBehaviour
{
    public SpriteBase groupFrame;
    public SpriteText groupLabel;
    public UIStateToggleBtn[] multiplierToggles;
    public Color[] multiplierColors;
    public GameObject[] multiplierVFXPrefabs;

    /// <summary>
    /// Both positions are computed once in Awake from the main camera, so Show and Hide move the
    /// HUD between fixed world points even if the camera moves later.
    /// </summary>
    private Vector3 hiddenPos;
    private Vector3 visiblePos;

    void Awake()
    {
        // establish hiddenPos and visiblePos
        Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, 0));
        // Only x and y come from the camera; the HUD keeps its own depth.
        pos.z = transform.position.z;
        hiddenPos = pos + (Vector3.up * 2.0f);
        visiblePos = pos + (Vector3.down * 0.9f);
        // The HUD stays off screen until Show is called.
        transform.position = hiddenPos;

    }

    void Update()
    {
        // DEBUG - Cycles the multiplier
        if (Input.GetKeyDown(KeyCode.M))
        {
            int newMultiplier = FrenzyMode.inst.scoringRules.GetMultiplier();
            newMultiplier *= 2;
            // Doubling walks 2, 4, 8. Eight doubles to 16, which wraps back to 2, so the key loops
            // through the three tiers that have toggles.
            if (newMultiplier == 16) newMultiplier = 2;
            FrenzyMode.inst.scoringRules.SetMultiplier(newMultiplier);
            NextMultiplier(FrenzyMode.inst.multiplierRoller, newMultiplier);
        }

    }

    int MultiplierToIndex(int multiplier)
    {
        // Maps 2, 4 and 8 to array slots 0, 1 and 2. Any other value, such as 16, falls through to
        // slot 0.
        switch (multiplier)
        {
            case 2:
                return 0;
            case 4:
                return 1;
            case 8:
                return 2;
        }
        return 0;
    }

    public void SetGroupNameLabel(string pName)
    {
        groupLabel.Text = pName.Replace('\n', ' ');// turn splits into spaces. For langs where we *need* splits, we can #include in a string
        LanguageManager.String_SetSpriteText(groupLabel.Text, ref groupLabel, Vector3.zero);
    }

    public void SetMultiplierLabel(int pMultiplier)
    {
        int multiplierIndex = MultiplierToIndex(pMultiplier);
        multiplierIndex = Mathf.Clamp(multiplierIndex, 0, 3);
        GameObject multiplierVFXGO = Instantiate(multiplierVFXPrefabs[multiplierIndex], new Vector3(0.0f, 2, -8), Quaternion.identity) as GameObject;  // We will spawn this real far away and animate it in so that it's easy to see
        // Puts the spawned copy in state 1, the same state the matching HUD toggle receives when
        // the copy lands on it.
        multiplierVFXGO.GetComponent<UIStateToggleBtn>().SetToggleState(1);

        // animate in vfx and scale multiplier
        AnimateScale animateScaleInst = AnimateScale.Do(multiplierVFXGO, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, (Vector3.one * 2.5f), EZAnimation.circIn, 0.5f, 0.0f, null,
        delegate(EZAnimation anim)
        {
            // kill overshoot vfx
            AnimateScale s = AnimateScale.Do(multiplierVFXGO, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.circOut,
                                    0.3f, 0.10f, null /* Started */, null /* updated */);
            s.UpdateWhenPaused = false;

            // The increase sound plays when the scale-in ends, after the copy has grown from 0 to
            // 2.5x over 0.5 s. Multipliers 2, 4 and 8 pick pitch entries 0, 1 and 2; any other
            // value keeps the default pitch.
            if (FrenzyMode.inst != null)
            {
                int sfxInstance = Managers.Audio.PlaySound(FrenzyMode.inst.resources.multiplierIncreaseSfx);
                if (pMultiplier == 2)
                {
                    Managers.Audio.SetSoundPitch(sfxInstance, FrenzyMode.inst.resources.multiplierIncreasePitch[0]);
                }
                else if (pMultiplier == 4)
                {
                    Managers.Audio.SetSoundPitch(sfxInstance, FrenzyMode.inst.resources.multiplierIncreasePitch[1]);
                }
                else if (pMultiplier == 8)
                {
                    Managers.Audio.SetSoundPitch(sfxInstance, FrenzyMode.inst.resources.multiplierIncreasePitch[2]);
                }
            }
        }
        );
        // All of these animations are flagged not to advance while paused, so the whole sequence
        // holds its place during a pause.
        animateScaleInst.UpdateWhenPaused = false;

        // animate vfx over multiplier toggle
        Vector3 multiplierTogglePos = multiplierToggles[multiplierIndex].transform.position;
        multiplierTogglePos.z -= 0.1f;
        // The move waits 1.0 s, past the 0.5 s scale-in and most of the settle, then flies for 0.4
        // s to the toggle's position with z reduced by 0.1.
        AnimatePosition animatePositionInst = AnimatePosition.Do(multiplierVFXGO, EZAnimation.ANIM_MODE.To, multiplierTogglePos, EZAnimation.circOut, 0.4f, 1.0f, null,
        delegate(EZAnimation anim)
        {
            // destroy vfx and turn on multiplier
            Destroy(multiplierVFXGO);
            // This completion runs about 1.4 s after SetMultiplierLabel was called, so the toggle
            // array and its entry are checked again before use.
            if (multiplierToggles != null && multiplierToggles[multiplierIndex] != null)
            {
                multiplierToggles[multiplierIndex].SetToggleState(1);
                // The lit toggle pops to 2x over 0.6 s, and its own completion settles it back to
                // 1x.
                animateScaleInst = AnimateScale.Do(multiplierToggles[multiplierIndex].gameObject, EZAnimation.ANIM_MODE.To, Vector3.one * 2f, EZAnimation.circOut, 0.6f, 0.0f, null,
                    delegate(EZAnimation anim2)
                    {
                        animateScaleInst = AnimateScale.Do(multiplierToggles[multiplierIndex].gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.quarticOut, 0.2f, 0.1f, null, null);
                        animateScaleInst.UpdateWhenPaused = false;
                    }
                );
                animateScaleInst.UpdateWhenPaused = false;
            }
            if (FrenzyMode.inst != null)
            {
                // The score label takes the tier's colour only on impact, so it changes when the
                // copy lands rather than when it spawns.
                FrenzyMode.inst.starGoal.SetScoreLabelColor(multiplierColors[multiplierIndex]);
                Managers.Audio.PlaySound(FrenzyMode.inst.resources.multiplierImpactSfx);
            }
        });
        animatePositionInst.UpdateWhenPaused = false;
    }

    public void NextMultiplier(MultiplierRoller pRoller, int pNewMultiplier)
    {
        int multiplierIndex = MultiplierToIndex(pNewMultiplier);
        // The alpha is copied from the label's current colour, so the fade changes only the hue; a
        // label hidden by HideGroupLabel stays invisible.
        Color c = multiplierColors[multiplierIndex];
        c.a = groupLabel.Color.a;
        FadeText.Do(groupLabel, EZAnimation.ANIM_MODE.To, c, EZAnimation.linear,
                    0.4f, 0.0f, null /* Started */, null /* updated */);

        // The label grows to 1.2x over 0.6 s, then shrinks to zero. While it is at zero, it is
        // reset to white, the roller picks the next group and the new name is written in, and then
        // the label grows back to 1x.
        AnimateScale.Do(groupLabel.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one * 1.2f, EZAnimation.quarticIn, 0.6f, 0.0f, null,
            delegate(EZAnimation anim)
            {
                AnimateScale.Do(groupLabel.gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quarticOut, 0.2f, 0.2f, null,
                    delegate(EZAnimation anim2)
                    {
                        groupLabel.SetColor(new Color(1, 1, 1, groupLabel.Color.a));
                        pRoller.Roll();
                        // The label is empty when groups are disabled or no group was chosen,
                        // because CurrentGroup is then null.
                        SetGroupNameLabel(MultiplierRoller.CurrentGroup != null ? MultiplierRoller.CurrentGroup.triggerVFXTextLocalized : string.Empty);
                        AnimateScale.Do(groupLabel.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.quarticIn, 0.2f, 0.0f, null, null);
                    }
                );
            }
        );

        // Runs at once, so the flying multiplier effect plays alongside the label sequence above
        // rather than after it.
        SetMultiplierLabel(pNewMultiplier);
    }

    public void Show(float pDuration)
    {
        // Resets the score label to the first tier's colour (x2) each time the HUD is shown.
        FrenzyMode.inst.starGoal.SetScoreLabelColor(multiplierColors[0]);
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, visiblePos, EZAnimation.spring, pDuration, 0.0f, null, null);
    }

    public void Hide(float pDuration)
    {
        AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, hiddenPos, EZAnimation.circIn, pDuration, 0.0f, null, null);
    }

    public void HideGroupLabel(float pDuration)
    {
        // Only the alpha falls to 0. NextMultiplier keeps this alpha in the colours it sets, so
        // the label stays hidden through later rolls.
        FadeText.Do(groupLabel, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear,
                        pDuration /* Duration */, 0.0f /* Delay */, null /* Started */, null /* updated */);
    }
}
