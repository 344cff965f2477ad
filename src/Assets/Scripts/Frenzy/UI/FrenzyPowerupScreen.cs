/*
 * Runs the pre-shift powerup screen: the player toggles powerups into a few numbered slots, pays a
 * tiered price for each, can pay to reroll the multiplier group, and reads rotating tip bubbles.
 * Awake and Start clone the powerup prefabs onto the toggle buttons and wire the button handlers.
 * Show must then be called with next and back callbacks; it resets the slots, fills price labels,
 * picks an opening bubble and may grant one-time coins. Purchases only adjust a pending balance,
 * which Next commits and Back cancels, each firing its callback once. Update and DoShowSeedyBubble
 * share a timer so a new tip appears once the screen has sat with no bubble for
 * timeBetweenBubbles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrenzyPowerupScreen : MonoBehaviour
{
    /// <summary>
    /// Shrinks the powerup clones placed on the toggle buttons so they fit inside the button art.
    /// </summary>
    private const float POWERUP_BUTTON_SCALE = 0.6f;

    public string[] sillyMessages;
    public string[] gameplayMessages;
    public GameObject[] groupMessages;
    public LanguageLocaliseSpriteText groupNameLabelLocalized;
    public SpriteText[] powerupPriceLabels;
    public UIButton3D[] powerupButtons;
    public GameObject multiplierParent;
    public GameObject rollerParent;
    public GameObject choosePowerupsGO;
    public UnityEngine.Transform[] selectedPowerupsPositions;
    /// <summary>
    /// Each of these slot buttons carries its slot index as Data, so a tap knows which selected
    /// powerup to remove.
    /// </summary>
    public UIButton3D[] selectedPowerupButtons;
    /// <summary>
    /// One X marker per slot; a marker is shown while its slot holds an icon.
    /// </summary>
    public AutoSprite[] selectedPowerupXs;
    public GameObject bubbleGO;
    public UnityEngine.Transform bubbleMessageTransform;
    public SpriteText bubbleMessageLabel;
    public UIButton3D bubbleButton;
    public UIButton rollButton;
    public SpriteText rollPriceLabel;
    public SpriteText rollPriceLabelShadow;
    public UIButton nextButton;
    public UIButton backButton;
    public float descriptionDisplayTime = 3.0f;
    public float timeBetweenBubbles = 5.0f;
    public AudioClip selectPowerupSfx;
    public AudioClip unselectPowerupSfx;
    public AudioClip rollSfx;
    /// <summary>
    /// Clones of the resource powerups, one per toggle button and in the same order; a toggle
    /// button's Data points at the matching entry.
    /// </summary>
    private Powerup[] powerups;
    /// <summary>
    /// Powerups chosen this visit, in purchase order; the same powerup can appear more than once.
    /// </summary>
    private List<Powerup> selectedPowerups = new List<Powerup>();
    /// <summary>
    /// Icon clones shown in the slots, kept parallel to selectedPowerups so index n in both lists
    /// is slot n.
    /// </summary>
    private List<Powerup> selectedPowerupsUI = new List<Powerup>();
    private Powerup lastSelectedPowerup;
    private int rollPrice;
    /// <summary>
    /// Running total of coins deducted for powerups during this visit, raised in AddPowerup and
    /// lowered in RemovePowerup.
    /// </summary>
    private int purchaseAmount;
    private bool powerupsFree;
    private bool showingBubble;
    private GameObject bubbleMessage;
    private AnimateScale bubbleIn;
    private AnimateScale bubbleOut;
    private List<string> sillyMessageList = new List<string>();
    private List<string> gameplayMessageList = new List<string>();
    private List<GameObject> groupMessageList = new List<GameObject>();
    private int lastList; // kind of random tip we've displayed last
    /// <summary>
    /// Grows only while no bubble is showing; DoShowSeedyBubble resets it to zero.
    /// </summary>
    private float timeSinceLastBubble;
    private GameObject currencyGO; // instance of currency display UI
    private GenericCallback __next;
    private GenericCallback __back;

    private void Awake()
    {
        nextButton.SetInputDelegate(NextButtonDelegate);
        backButton.SetInputDelegate(BackButtonDelegate);
        rollButton.SetInputDelegate(RollButtonDelegate);

        bubbleButton.SetInputDelegate(BubbleButtonDelegate);

        if (FrenzyMode.inst != null)
        {
            // Clones are only built when the resource list and button list have equal length,
            // because powerup i is paired with button i.
            if (FrenzyMode.inst.resources.powerups.Length == powerupButtons.Length)
            {
                powerups = new Powerup[powerupButtons.Length];

                for (int i = 0; i < powerupButtons.Length; i++)
                {
                    Vector3 loc = powerupButtons[i].collider.bounds.center;
                    // Pushes the clone one unit along z from the button's collider centre.
                    loc.z = loc.z + 1;

                    GameObject powGO = Instantiate(FrenzyMode.inst.resources.powerups[i].gameObject, loc, Quaternion.identity) as GameObject;
                    powGO.transform.parent = powerupButtons[i].transform;
                    powGO.transform.localScale = powGO.transform.localScale * POWERUP_BUTTON_SCALE;

                    powerups[i] = powGO.GetComponent<Powerup>();
                    // The clones are display-only on this screen, so their own UI is switched off.
                    powerups[i].DisableUI();
                }
            }
            else
            {
                Debug.LogError("The number of powerups available doesn't match up with the number of UI toggles available!");
            }
            // Powerups cost nothing while the tutorial flow is on and fewer than two shifts have
            // been completed.
            if (FrenzyMode.inst.shiftData.successfulPlaythroughs < 2 && FrenzyMode.inst.doTutorialFlow)
            {
                powerupsFree = true;
            }

        }

        if (MultiplierRoller.CurrentGroup != null)
        {
            SetGroupName(MultiplierRoller.CurrentGroup.triggerVFXText);
        }
    }

    private void Start()
    {
        // Relies on Awake having filled powerups to the same length as powerupButtons.
        for (int i = 0; i < powerupButtons.Length; i++)
        {
            powerupButtons[i].SetInputDelegate(PowerupToggleButtonDelegate);
            powerupButtons[i].Data = powerups[i];
        }

        for (int i = 0; i < selectedPowerupButtons.Length; i++)
        {
            selectedPowerupButtons[i].SetInputDelegate(SelectedPowerupButtonDelegate);
            selectedPowerupButtons[i].Data = i;
        }

        for (int i = 0; i < selectedPowerupXs.Length; ++i)
        {
            selectedPowerupXs[i].Hide(true);
        }

        // The roll price is read once here; both the label and its shadow show it with thousands
        // separators.
        rollPrice = CurrencyManager.GetAmount("Group_Roll");
        rollPriceLabel.Text = rollPrice.ToString("N0");
        rollPriceLabelShadow.Text = rollPrice.ToString("N0");
    }

    private void Update()
    {
        // The timer pauses while a bubble is up, so the gap is measured from when the last bubble
        // finished shrinking away.
        if (!showingBubble)
        {
            timeSinceLastBubble += Time.deltaTime;
        }

        // No extra guard is needed against firing every frame: the new bubble's coroutine resets
        // the timer to zero straight away.
        if (timeSinceLastBubble > timeBetweenBubbles)
        {
            ShowNewMessage(0.2f);
        }
    }

    int bubbleIndex;
    /// <summary>
    /// Treats bubbleIndex as an index into the three message arrays laid end to end. For example,
    /// with 5 silly and 4 gameplay messages, index 7 shows gameplayMessages[2] and index 9 shows
    /// groupMessages[0]; indexes past all three show nothing.
    /// </summary>
    private void UpdateBubbleMessageTesting()
    {
        if (bubbleIndex >= 0 && bubbleIndex < sillyMessages.Length)
        {
            Debug.Log(bubbleIndex);
            ShowBubbleMessage(
                LanguageManager.String_TryGetValue(sillyMessages[bubbleIndex]),
                sillyMessages[bubbleIndex],
                0.5f);
        }
        else if (bubbleIndex >= sillyMessages.Length && bubbleIndex < sillyMessages.Length + gameplayMessages.Length)
        {
            int i = bubbleIndex - sillyMessages.Length;
            Debug.Log(i);

            ShowBubbleMessage(
                LanguageManager.String_TryGetValue(gameplayMessages[i]),
                gameplayMessages[i],
                0.5f);
        }
        else if (bubbleIndex >= sillyMessages.Length + gameplayMessages.Length && bubbleIndex < sillyMessages.Length + gameplayMessages.Length + groupMessages.Length)
        {
            int i = bubbleIndex - sillyMessages.Length - gameplayMessages.Length;
            Debug.Log(i);

            ShowBubbleMessage(groupMessages[i], 0.5f);
        }
    }

    public void Show(GenericCallback pNextCallback, GenericCallback pBackCallback)
    {
        gameObject.SetActiveRecursively(true);

        __next = pNextCallback;
        __back = pBackCallback;

        transform.position = Vector3.zero;

        PositionUIForScreenWidth();

        // Removes leftover slot icons from the last slot down, so every call uses a valid index
        // and no icons need shifting; the powerup argument is not used by
        // AnimateDeselectedPowerup.
        while (selectedPowerupsUI.Count > 0)
        {
            AnimateDeselectedPowerup(null, selectedPowerupsUI.Count - 1);
        }
        selectedPowerups.Clear();

        // Label i shows the price of buying the (i+1)th powerup, since prices depend on how many
        // are already chosen, not on which powerup is picked.
        for (int i = 0; i < powerupPriceLabels.Length; ++i)
        {
            if (powerupsFree)
            {
                powerupPriceLabels[i].Text = LanguageManager.String_TryGetValue("Currency.Free");
                LanguageManager.FontTemplate_Set("Powerups.Free", ref powerupPriceLabels[i], powerupPriceLabels[i].transform.localPosition);
            }
            else
            {
                powerupPriceLabels[i].Text = GetNthPowerupPrice(i + 1).ToString();
            }
        }
        // On tutorial runs the first bubble is fixed by completed-shift count (1, 2 or 3); on any
        // other run it comes from the normal rotation.
        if (FrenzyMode.inst.shiftData.successfulPlaythroughs == 1 && FrenzyMode.inst.doTutorialFlow)
        {
            ShowBubbleMessage(LanguageManager.String_TryGetValue(sillyMessages[1]), sillyMessages[1], 0.5f);
        }
        else if (FrenzyMode.inst.shiftData.successfulPlaythroughs == 2 && FrenzyMode.inst.doTutorialFlow)
        {
            ShowBubbleMessage(LanguageManager.String_TryGetValue(gameplayMessages[3]), gameplayMessages[3], 0.5f);
        }
        else if (FrenzyMode.inst.shiftData.successfulPlaythroughs == 3 && FrenzyMode.inst.doTutorialFlow)
        {
            ShowBubbleMessage(LanguageManager.String_TryGetValue(gameplayMessages[0]), gameplayMessages[0], 0.5f);
        }
        else
        {
            ShowNewMessage(0.5f);
        }

        // After exactly one completed shift, the choose-powerups prompt replaces the multiplier
        // section.
        if (FrenzyMode.inst.shiftData.successfulPlaythroughs == 1)
        {
            multiplierParent.SetActiveRecursively(false);
            choosePowerupsGO.SetActiveRecursively(true);
        }
        else
        {
            multiplierParent.SetActiveRecursively(true);
            choosePowerupsGO.SetActiveRecursively(false);
        }


        // No freebie coins for run 1
        if ( ! CurrencyManager.CurrencyFreebie_Get() && FrenzyMode.inst.shiftData.successfulPlaythroughs == 2)
        {
            ApplyFreebieCoins();

            ApplyPerformanceCoins();
        }

        AddCurrencyUI();

        Managers.Game.inputActive = true;
        // Routes the device back key to Back and the third handler to the add-coins upsell.
        DeviceManager.Android_Buttons_Set(() => { Back(); }, null, () => {FrenzyMode.inst.frenzyUpsell.Show("Upsell.AddCoins");});
    }

    public IEnumerator Hide()
    {
        // Moves the screen 30 world units left as well as disabling it; Show puts it back at the
        // origin.
        transform.Translate(Vector3.left * 30, Space.World);
        gameObject.SetActiveRecursively(false);
        yield break;
    }

    public void SetGroupName(string pGroupNameKey)
    {
        if (groupNameLabelLocalized != null)
        {
            groupNameLabelLocalized.overrideKey = pGroupNameKey;
            groupNameLabelLocalized.removeFormatting = true;
            groupNameLabelLocalized.Refresh();
        }
    }

    public List<Powerup> GetSelectedPowerups()
    {
        return selectedPowerups;
    }

    public void Next()
    {
        // A broke balance keeps the player on this screen with the upsell instead of moving on.
        if (CurrencyManager.IsBroke())
        {
            FrenzyMode.inst.frenzyUpsell.Show("Upsell.NeedMoreCoins");
            return;
        }

        CurrencyManager.CommitBalance();
        StartCoroutine(Hide());
        // The callback is cleared after use, so a repeated Next only fires it again after a fresh
        // Show.
        if (__next != null)
        {
            __next();
            __next = null;
        }
    }

    public void Back()
    {
        StartCoroutine(Hide());
        // Walks backward so the indexes passed to RemovePowerup stay valid as entries are removed;
        // each removal refunds the tier currently at the top.
        for (int i = selectedPowerups.Count - 1; i >= 0; --i)
        {
            RemovePowerup(selectedPowerups[i], i);
        }

        // Called after the refunds so the pending balance is dropped as a whole.
        CurrencyManager.CancelBalance();
        if (__back != null)
        {
            __back();
            __back = null;
        }
        
    }

    private void PositionUIForScreenWidth()
    {
        // Both anchor objects must exist in the scene; GameObject.Find returns null when no object
        // has the name.
        Vector3 bottomLeft = GameObject.Find("Bottom_Left_Slot1").transform.position;
        Vector3 bottomRight = GameObject.Find("Bottom_Right_Slot1").transform.position;

        Vector3 pos = backButton.transform.localPosition;
        // Places the back button 0.2 units left of the bottom-left anchor and the next button 0.2
        // units right of the bottom-right anchor.
        pos.x = bottomLeft.x - 0.2f;
        backButton.transform.localPosition = pos;

        pos = nextButton.transform.localPosition;
        pos.x = bottomRight.x + 0.2f;
        nextButton.transform.localPosition = pos;
    }

    private void AddCurrencyUI()
    {
        // The currency display is created on the first Show only, then reused on later visits.
        if (currencyGO == null)
        {
            // Viewport (0.5, 0) is the bottom centre of the main camera; the display is lifted 1.6
            // units above it.
            Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f ,0f));
            pos.z = -2f;
            pos.y += 1.6f;

            currencyGO = Instantiate(FrenzyMode.inst.resources.currencyUIPrefab, pos, Quaternion.identity) as GameObject;
            currencyGO.transform.parent = transform;
            currencyGO.transform.localPosition = pos;
        }
    }

    private void RollMultiplierGroup()
    {
        // Checks the balance before spending, so a roll the player cannot afford leads to the
        // upsell and changes nothing.
        if (rollPrice > CurrencyManager.GetCurrency())
        {
            FrenzyMode.inst.frenzyUpsell.Show("Upsell.NeedMoreCoins");
            return;
        }

        FrenzyMode shift = Managers.Game.currentShift as FrenzyMode;
        if (shift != null)
        {
            CurrencyManager.Spend(rollPrice);
            Managers.Audio.PlaySound(rollSfx);
            shift.multiplierRoller.Roll();
            // MultiplierRoller.CurrentGroup is read after Roll, so the label and tip come from the
            // new group.
            SetGroupName(MultiplierRoller.CurrentGroup.triggerVFXText);

            // show a new bubble message if the new group has one
            if (MultiplierRoller.CurrentGroup.groupTipPrefab != null)
            {
                ShowBubbleMessage(MultiplierRoller.CurrentGroup.groupTipPrefab, .5f);
                // Removing the tip from the rotation list stops ShowNewMessage from repeating it
                // until that list empties and is refilled.
                groupMessageList.Remove(MultiplierRoller.CurrentGroup.groupTipPrefab);
            }
            shift.multiplierHUD.SetGroupNameLabel(MultiplierRoller.CurrentGroup.triggerVFXTextLocalized);
        }
    }

    /// <summary>
    /// Maps a purchase position to its tier: 1, 2 and 3 read Powerup_First, Powerup_Second and
    /// Powerup_Third; any other count costs 0.
    /// </summary>
    private int GetNthPowerupPrice(int powerupCount)
    {
        int mycost = 0;

        switch (powerupCount)
        {
            case 1:
                mycost = CurrencyManager.GetAmount("Powerup_First");
                break;
            case 2:
                mycost = CurrencyManager.GetAmount("Powerup_Second");
                break;
            case 3:
                mycost = CurrencyManager.GetAmount("Powerup_Third");
                break;
        }
        return mycost;
    }

    private void AddPowerup(Powerup powerup)
    {
        if ( ! powerupsFree)
        {
            // The charge depends on how many are already held: with one selected, the next costs
            // the Powerup_Second amount.
            int mycost = GetNthPowerupPrice(selectedPowerups.Count + 1);
            purchaseAmount = purchaseAmount + mycost;
            CurrencyManager.AdjustBalance(-mycost);
        }

        // Animates before the Add, so selectedPowerups.Count is still the index of the slot being
        // filled.
        AnimateSelectedPowerup(powerup, selectedPowerups.Count);
        Managers.Audio.PlaySound(selectPowerupSfx);

        selectedPowerups.Add(powerup);
        powerup.Select();
    }

    private void RemovePowerup(Powerup powerup, int index)
    {
        if ( ! powerupsFree)
        {
            // Refunds the highest tier held, whichever slot is emptied. With three selected and
            // slot 0 removed, Powerup_Third is returned and the two left match the First plus
            // Second prices.
            int mycost = GetNthPowerupPrice(selectedPowerups.Count);
            purchaseAmount = purchaseAmount - mycost;
            CurrencyManager.AdjustBalance(mycost);
        }

        AnimateDeselectedPowerup(powerup, index);
        Managers.Audio.PlaySound(unselectPowerupSfx);

        // List.Remove drops the first matching entry; if the same powerup fills two slots, that
        // entry may not be the tapped slot's icon.
        selectedPowerups.Remove(powerup);
        powerup.Unselect();
    }

    private void AnimateSelectedPowerup(Powerup selectedPowerup, int index)
    {
        GameObject powObj = Instantiate(selectedPowerup.gameObject, selectedPowerupsPositions[index].position, Quaternion.identity) as GameObject;
        powObj.transform.parent = transform;
        // Offsets the clone 0.2 along z from the slot anchor.
        powObj.transform.Translate(0.0f, 0.0f, 0.2f);
        Util.SetLayerRecursively(powObj, "Overlay");

        Powerup powerupNew = powObj.GetComponent<Powerup>();
        powerupNew.DisableUI();

        selectedPowerupsUI.Add(powerupNew);
        // The X for the slot just filled is the one at the new count minus one.
        selectedPowerupXs[selectedPowerupsUI.Count - 1].Hide(false);

        // Starts from zero scale so the icon grows to full size over 0.3 s.
        powObj.transform.localScale = Vector3.zero;
        AnimateScale.Do(powObj, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.circOut, 0.3f, 0, null, null);
    }

    private void AnimateDeselectedPowerup(Powerup deselectedPowerup, int index)
    {
        AnimateScale.Do(selectedPowerupsUI[index].gameObject, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.quarticOut, 0.3f, 0, null, null);
        FadeSprite.Do(selectedPowerupsUI[index].GetComponent<SpriteRoot>(), EZAnimation.ANIM_MODE.To, new Color(1.0f, 1.0f, 1.0f, 0.0f), EZAnimation.linear, 0.1f, 0, null, null);
        // The 0.8 s delay lets the 0.3 s shrink and 0.1 s fade finish before the object goes away.
        Destroy(selectedPowerupsUI[index].gameObject, 0.8f);

        selectedPowerupsUI.RemoveAt(index);
        // After RemoveAt, Count is the index of the slot that was last, which is now empty, so its
        // X is hidden.
        selectedPowerupXs[selectedPowerupsUI.Count].Hide(true);

        //Reposition icons
        for (int i = index; i < selectedPowerupsUI.Count; i++)
        {
            Vector3 pos = selectedPowerupsPositions[i].position;
            pos.z = selectedPowerupsUI[i].transform.position.z;
            selectedPowerupsUI[i].transform.position = pos;
        }
    }

    private void ShowBubbleMessage(GameObject pPrefab, float pDelay)
    {
        // Cuts off a bubble that is already running. StopCoroutine by name only works because the
        // coroutine is always started by name.
        if (showingBubble)
        {
            StopCoroutine("DoShowSeedyBubble");
            if(bubbleIn != null)
                bubbleIn.End();
            if(bubbleOut != null)
                bubbleOut.End();
            showingBubble = false;
        }

        // Prefab bubbles hide the text label; the prefab supplies all the content.
        bubbleMessageLabel.Hide(true);

        // Resetting scale here does not show the bubble, because DoShowSeedyBubble zeroes it at
        // once and animates it in after the delay.
        bubbleGO.transform.localScale = Vector3.one;
        if (bubbleMessage != null)
        {
            Destroy(bubbleMessage);
        }

        // A null prefab gives a bubble with no content.
        if (pPrefab != null)
        {
            bubbleMessage = Instantiate(pPrefab) as GameObject;
            bubbleMessage.transform.parent = bubbleMessageTransform;
            bubbleMessage.transform.localPosition = Vector3.zero;
        }

        StartCoroutine("DoShowSeedyBubble", pDelay);
    }

    private void ShowBubbleMessage(string pLocalizedString, string pFontTemplate, float pDelay)
    {
        if (showingBubble)
        {
            StopCoroutine("DoShowSeedyBubble");
            if (bubbleIn != null)
                bubbleIn.End();
            if (bubbleOut != null)
                bubbleOut.End();
            showingBubble = false;
        }

        bubbleMessageLabel.Hide(false);

        bubbleMessageLabel.Text = pLocalizedString;
        // The message key doubles as the font template name, so the template is chosen per
        // message.
        LanguageManager.FontTemplate_Set(pFontTemplate, ref bubbleMessageLabel, Vector3.zero);
        
        // Any prefab content left from a group tip is removed so it does not overlap the text.
        if (bubbleMessage != null)
        {
            Destroy(bubbleMessage);
        }

        StartCoroutine("DoShowSeedyBubble", pDelay);
    }

    private IEnumerator DoShowSeedyBubble(float pDelay)
    {
        timeSinceLastBubble = 0;

        // showingBubble stays true through the delay, the in animation, the display time and the
        // out animation; only the out-animation callback clears it.
        showingBubble = true;
        bubbleGO.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(pDelay);

        bubbleIn = AnimateScale.Do(bubbleGO, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.backOut, 0.5f, 0.0f, null, null);

        // With the defaults, the bubble stays at full size for 3 s after growing in, and the next
        // automatic tip comes 5 s after it has shrunk away.
        yield return new WaitForSeconds(descriptionDisplayTime);

        timeSinceLastBubble = 0;

        bubbleOut = AnimateScale.Do(bubbleGO, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.backIn, 0.5f, 0.0f, null, delegate(EZAnimation anim)
                                    { 
                                       showingBubble = false;
                                    });
    }

    private void ShowNewMessage(float pDelay)
    {
        // refil the message lists if there are no messages left in them
        if (sillyMessageList.Count == 0)
            sillyMessageList.AddRange(sillyMessages);
        if (gameplayMessageList.Count == 0)
            gameplayMessageList.AddRange(gameplayMessages);
        if (groupMessageList.Count == 0)
            groupMessageList.AddRange(groupMessages);

        // Cycles silly, gameplay, group in turn. Within each kind a random message is picked and
        // removed, so none repeats until its list is used up and refilled.
        if (lastList == 0)
        {
            int i = UnityEngine.Random.Range(0, sillyMessageList.Count);
            string message = sillyMessageList[i];
            sillyMessageList.RemoveAt(i);
            ShowBubbleMessage(
                LanguageManager.String_TryGetValue(message),
                message,
                pDelay);
        }
        else if (lastList == 1)
        {
            int i = UnityEngine.Random.Range(0, gameplayMessageList.Count);
            string message = gameplayMessageList[i];
            gameplayMessageList.RemoveAt(i);

            ShowBubbleMessage(
                LanguageManager.String_TryGetValue(message),
                message,
                pDelay);
        }
        else if (lastList == 2)
        {
            int i = UnityEngine.Random.Range(0, groupMessageList.Count);
            GameObject message = groupMessageList[i];
            groupMessageList.RemoveAt(i);
            ShowBubbleMessage(
                message,
                pDelay);
        }

        // Advances to the next kind even when the bubble was started by other code, giving 0, 1,
        // 2, 0, ...
        lastList++;
        lastList %= 3;
    }

    private void ApplyFreebieCoins()
    {
        int freeCoins = CurrencyManager.GetAmount("Freebie_Coins");
        // Coins are earned with false as the second argument, and the flag is set so this grant is
        // made once.
        CurrencyManager.Earn(freeCoins, false);
        CurrencyManager.CurrencyFreebie_Set(true);

        PopupCatalog.Popup_Coins_Freebie(freeCoins);
    }

    private void ApplyPerformanceCoins()
    {
        int stars = Managers.Profile.GetTotalStarsEarned();
        int medals = Managers.Profile.GetTotalMedalsEarned();
        // Each kind is priced per unit: for example, 10 stars at a Coins_Per_Star of 5 give 50
        // coins.
        int starCoins = stars * CurrencyManager.GetAmount("Coins_Per_Star");
        int medalCoins = medals * CurrencyManager.GetAmount("Coins_Per_Medal");
        CurrencyManager.Earn(starCoins + medalCoins, false);
        CurrencyManager.CurrencyFreebie_Set(true);

        // Analytics is sent even when both totals are zero; the popup only appears if the player
        // has any stars or medals.
        AnalyticsManager.Frenzy_Tutorial_Coins(starCoins, medalCoins);

        if (stars > 0 || medals > 0)
        PopupCatalog.Popup_Coins_PerformanceFreebie(stars, medals, starCoins, medalCoins);
    }

    private IEnumerator DoPowerupTutorial()
    {
        // Saves the button scales so they can be restored after being hidden at zero scale while
        // the tutorial picks powerups.
        Vector3 backButtonScale = backButton.transform.localScale;
        Vector3 nextButtonScale = nextButton.transform.localScale;
        backButton.transform.localScale = Vector3.zero;
        nextButton.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < powerups.Length; ++i)
        {
            // Only the clear-bag and freeze-time powerups are added automatically, each once,
            // while free slots remain, with 1.2 s between picks.
            if (powerups[i].GetType() == typeof(PowerupClearBag) || powerups[i].GetType() == typeof(PowerupFreezeTime))
            {
                if (selectedPowerups.Count < selectedPowerupsPositions.Length && !selectedPowerups.Contains(powerups[i]))
                {
                    AddPowerup(powerups[i]);
                    yield return new WaitForSeconds(1.2f);
                }
            }
        }

        AnimateScale.Do(backButton.gameObject, EZAnimation.ANIM_MODE.To, backButtonScale, EZAnimation.linear, 0.5f, 0.0f, null, null);
        AnimateScale.Do(nextButton.gameObject, EZAnimation.ANIM_MODE.To, nextButtonScale, EZAnimation.linear, 0.5f, 0.0f, null, null);
    }

    private void BubbleButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ShowNewMessage(0.2f);
        }
    }

    private void RollButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Once the punch animation ends its callback sets the scale back to one, so the button
            // does not stay distorted.
            PunchScale.Do(rollButton.gameObject, Vector3.one, 0.4f, 0.0f, null,
            delegate(EZAnimation anim)
            {
                rollButton.transform.localScale = Vector3.one; 
            });

            RollMultiplierGroup();
        }
    }

    private void PowerupToggleButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            UIButton3D targetButton = ptr.targetObj as UIButton3D;
            Powerup powerup = targetButton.Data as Powerup;
            // Taps do nothing once every slot is full.
            if (selectedPowerups.Count < selectedPowerupsPositions.Length)
            {
                // The description shows for a new pick or an empty selection; tapping the same
                // powerup again adds another copy without repeating its description.
                if ((powerup != lastSelectedPowerup) || (selectedPowerups.Count == 0))
                {
                    ShowBubbleMessage(powerup.GetDescription(),  powerup.description, 0.2f);
                }
                AddPowerup(powerup);
                lastSelectedPowerup = powerup;
            }

        }
    }

    private void SelectedPowerupButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            UIButton3D targetButton = ptr.targetObj as UIButton3D;
            // Data holds the slot index set in Start; the tap only acts if that slot is filled.
            int index = (int) targetButton.Data;

            if (selectedPowerups.Count > index)
            {
                RemovePowerup(selectedPowerups[index], index);
            }
        }
    }

    private void NextButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Managers.Gui.PlayForwardButtonPress();
            
            Next();
        }
    }

    private void BackButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Managers.Gui.PlayBackwardButtonPress();

            Back();
        }
    }
}
