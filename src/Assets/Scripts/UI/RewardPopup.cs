/*
 * Gift-wrap reward popup. Show resets the scene, fills the labels from popupData, chooses the
 * banner, icon and glow by reward type, places any reward graphic and brings in the pull arrow.
 * Update then tracks touches: a touch that starts on pullCollider drags the ribbon, and
 * UpdateRibbon maps the vertical drag to ribbon position, bow scale and box tilt. When the drag
 * reaches 90 percent, UnwrapGift runs once as a coroutine and swaps the congratulations content
 * for the reward content. offsetSoFar and didUnwrap carry the drag state between calls until Reset
 * clears them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardPopup : Popup {
    public GameObject congratsGO;
    public GameObject rewardGO;

    public UIPanel backgroundGlow;

    public UIPanel pullArrowPanel;
    public Collider pullCollider;
    public Vector2 pullOffset;
    public SpriteRoot rightRibbon;
    public SpriteRoot leftRibbon;
    public SpriteRoot bowCenter;
    public GameObject bowParent;
    public SpriteRoot bow1;
    public SpriteRoot bow2;
    public SpriteRoot horizontalRibbon;
    public SpriteRoot verticalRibbon;
    public GameObject giftbox;
    public Renderer giftboxMesh;
    public SpriteRoot openGlow;

    public SpriteText headerLabel;
    public SpriteText bannerLabel;
    public SpriteText messageLabel;

    public PackedSprite starIcon;
    public PackedSprite medalIcon;
    public AutoSprite bagitIcon;

    public UIPanel glowPanel;
    public SpriteBase glow2;

    public Transform iconSpot;

    /// <summary>
    /// Single-bit mask for the Overlay layer; for example, layer 8 would give 256.
    /// </summary>
    private int hitMask;
    private bool draggingRibbon;
    /// <summary>
    /// Rest position of the right ribbon, captured in Awake so that UpdateRibbon can lerp from it
    /// and Reset can restore it.
    /// </summary>
    private Vector3 initialRibbonPos;
    private Vector3 prevPos;
    /// <summary>
    /// Accumulated downward drag in screen pixels. It is not cleared when a touch ends, so a new
    /// drag continues from where the last one stopped.
    /// </summary>
    private float offsetSoFar;
    /// <summary>
    /// Set when the unwrap starts. It blocks further ribbon drags and a second UnwrapGift until
    /// Reset clears it.
    /// </summary>
    private bool didUnwrap;

    void Awake() {
        //what layer do we pick stuff in
        hitMask = 1 << LayerMask.NameToLayer("Overlay");
        initialRibbonPos = rightRibbon.transform.localPosition;
    }

    void Update() {
        // draggingRibbon is shared by all touches, so the end of any touch stops the drag.
        foreach (Touch touch in Input.touches) {
            switch(touch.phase) {
                case TouchPhase.Began:
                    if(IsTouchingPullArea(touch.position)) {
                        draggingRibbon = true;
                        prevPos = touch.position;
                    }
                    break;
                case TouchPhase.Moved:
                    if(draggingRibbon && !didUnwrap) {
                        UpdateRibbon(touch.position);
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    draggingRibbon = false;
                    break;
            }
        }
    }

    bool IsTouchingPullArea(Vector3 touchPos) {
        RaycastHit hit;
        // Casts up to 100 units from the main camera through the touch point, against the Overlay
        // layer only. The result is true only when the nearest hit is pullCollider itself.
        if(Physics.Raycast(Camera.main.ScreenPointToRay(touchPos), out hit, 100, hitMask)) {
            if(hit.collider == pullCollider) {
                return true;
            }
        }

        return false;
    }

    void UpdateRibbon(Vector3 newPos) {
        Vector3 deltaPos = newPos - prevPos;
        // Screen y grows upward, so flipping the sign makes a downward drag increase offsetSoFar.
        offsetSoFar += (deltaPos.y * -1f);
        // Progress fraction. With pullOffset.y of -2 the divisor is 200, so a 180 pixel downward
        // drag gives 0.9. Values below 0 or above 1 are clamped by the Lerp calls below.
        float val = offsetSoFar / Mathf.Abs(pullOffset.y * 100f);

        rightRibbon.transform.localPosition = Vector3.Lerp(initialRibbonPos, initialRibbonPos + (Vector3)pullOffset, val);
        bowParent.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.4f, 0.4f, 0.4f), val);
        giftbox.transform.rotation = Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(new Vector3(0, 0, -8)), val);

        prevPos = newPos;

        // Because the threshold is below 1, the unwrap starts before the ribbon reaches its full
        // offset. Setting didUnwrap first stops any later move from starting it again.
        if(val >= 0.9f && !didUnwrap) {
            didUnwrap = true;
            StartCoroutine(UnwrapGift());
        }
    }

    /// <summary>
    /// Starts every tween at once, each with its own delay. After 0.6 seconds it swaps the content,
    /// repositions the message and restores the box color.
    /// </summary>
    IEnumerator UnwrapGift() {
        //hide the ribbon
        AnimatePosition.Do(rightRibbon.gameObject, EZAnimation.ANIM_MODE.FromTo, pullOffset*2, EZAnimation.circOut, 0.5f, 0);

        //make the bow really small, just for fun
        AnimateScale.Do(bowParent, EZAnimation.ANIM_MODE.To, Vector3.zero, EZAnimation.linear, 0.5f, 0);

        //audio
        Managers.Audio.PlaySound((AudioClip)ResourceManager.commonBundle.RetrieveAsset("sfx_popup_reward_ribbon"));
        Managers.Audio.PlaySound((AudioClip)ResourceManager.commonBundle.RetrieveAsset("sfx_popup_reward_unwrap"));

        Color fadeColor = new Color(1, 1, 1, 0);
        FadeSprite.Do(rightRibbon, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(leftRibbon, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(bowCenter, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(bow1, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(bow2, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(horizontalRibbon, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);
        FadeSprite.Do(verticalRibbon, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0);

        //open the giftbox, and make the mesh disappear
        AnimateScale.Do(giftbox, EZAnimation.ANIM_MODE.To, Vector3.one * 4, EZAnimation.circOut, 0.5f, 0.2f);
        AnimateRotation.Do(giftbox, EZAnimation.ANIM_MODE.By, giftbox.transform.rotation.eulerAngles, giftbox.transform.rotation.eulerAngles + new Vector3(0, 0, 40), EZAnimation.linear, 0.5f, 0.2f);
        // Fades the shared material, so every renderer that uses it fades too. The gray color set
        // at the end of this coroutine and in Show brings alpha back to 1.
        FadeMaterial.Do(giftboxMesh.sharedMaterial, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.3f, 0.3f);

        //enlarge the opening glow
        AnimateScale.Do(openGlow.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one * 28, EZAnimation.linear, 0.5f, 0.2f);
        FadeSprite.Do(openGlow, EZAnimation.ANIM_MODE.To, fadeColor, EZAnimation.linear, 0.2f, 0.9f);

        //bring the background in
        backgroundGlow.BringIn();

        // The glow fade, with its 0.9 second delay, is still running when the content swap
        // happens.
        yield return new WaitForSeconds(0.6f);

        Managers.Audio.PlaySoundDelay((AudioClip)ResourceManager.commonBundle.RetrieveAsset("sfx_popup_reward_newContent"), 0.5f);

        congratsGO.SetActiveRecursively(false);
        rewardGO.SetActiveRecursively(true);

        // There might not have been an icon (stars/medals)
        if( icon != null )
        {
            Renderer[] renderers = icon.GetComponentsInChildren<Renderer>();
            if(renderers.Length > 0)
            {
                float bottomY = rightButton.renderer.bounds.max.y;

                // Starts from the first renderer's bounds rather than a default Bounds, which
                // would also enclose the world origin.
                Bounds bounds = renderers[0].bounds;
                for(int i = 1; i < renderers.Length; ++i)
                {
                    bounds.Encapsulate(renderers[i].bounds);
                }

                float topY = bounds.min.y;

                // Places the message 60 percent of the way from the top of rightButton to the
                // bottom of the icon bounds; for example, 1 and 3 give 2.2.
                float newMessageY = bottomY + ((topY-bottomY) * 0.6f);

                messageLabel.transform.position = new Vector3(messageLabel.transform.position.x, newMessageY, messageLabel.transform.position.z);
            }
        }

        giftboxMesh.sharedMaterial.color = Color.gray;
    }

    /// <summary>
    /// Undoes everything an earlier show and unwrap changed: content toggles, hidden labels and
    /// icons, transforms, colors, drag state and the previous icon.
    /// </summary>
    void Reset() {
        congratsGO.SetActiveRecursively(true);
        rewardGO.SetActiveRecursively(false);

        bannerLabel.Hide(false);
        starIcon.Hide(false);
        medalIcon.Hide(false);
        bagitIcon.Hide(false);

        rightRibbon.transform.localPosition = initialRibbonPos;
        bowParent.transform.localScale = Vector3.one;
        giftbox.transform.localScale = Vector3.one;
        giftbox.transform.rotation = Quaternion.identity;
        offsetSoFar = 0;
        didUnwrap = false;

        rightRibbon.SetColor(Color.white);
        leftRibbon.SetColor(Color.white);
        bowCenter.SetColor(Color.white);
        bow1.SetColor(Color.white);
        bow2.SetColor(Color.white);
        horizontalRibbon.SetColor(Color.white);
        verticalRibbon.SetColor(Color.white);

        openGlow.transform.localScale = Vector3.one;
        openGlow.SetColor(Color.white);

        if (icon != null) {
            Destroy(icon);
        }
    }

    public override void Show() {
        // Must run first, so a reused popup starts wrapped and the old icon is destroyed before a
        // new one is made.
        Reset();

        base.Show();

        headerLabel.Text = popupData.title;
        messageLabel.Text = popupData.message;

        // None and Purchase show no banner, and other types show additionalData in it. Each icon
        // stays visible only for its own type: stars, medals or purchase.
        if(popupData.rewardType == RewardType.None ||
           popupData.rewardType == RewardType.Purchase) {
            bannerLabel.Hide(true);
        }
        else {
            bannerLabel.Text = popupData.additionalData;
        }

        if(popupData.rewardType!=RewardType.Stars) {
            starIcon.Hide(true);
        }

        if(popupData.rewardType!=RewardType.Medals) {
            medalIcon.Hide(true);
        }

        if(popupData.rewardType!=RewardType.Purchase) {
            bagitIcon.Hide(true);
        }

        // None hides both glows. Purchase hides glowPanel and pulses glow2 back and forth with a
        // random duration. Any other type uses glowPanel only.
        if(popupData.rewardType == RewardType.None) {
            glowPanel.gameObject.SetActiveRecursively(false);
            glow2.gameObject.SetActiveRecursively(false);
        }
        else if(popupData.rewardType == RewardType.Purchase) {
            glowPanel.gameObject.SetActiveRecursively(false);

            AnimateScale anim = AnimateScale.Do(glow2.gameObject, EZAnimation.ANIM_MODE.By, Vector3.one*0.8f, Vector3.one*0.7f, EZAnimation.quadraticIn, -1f*UnityEngine.Random.Range(0.6f,1f), 0f);
            anim.pingPong = true;
        }
        else {
            glow2.gameObject.SetActiveRecursively(false);

            glowPanel.BringIn();
        }

        //set the graphic, if there is
        if(popupData.graphic != null) {
            icon = GameObject.Instantiate( popupData.graphic, iconSpot.position, Quaternion.identity ) as GameObject;

            //turn all the layers to overlay
            Util.SetLayerRecursively(icon, "Overlay");
            icon.transform.parent = iconSpot.transform;
            icon.transform.localScale = popupData.graphicScale;
            icon.transform.localPosition = Vector3.zero + popupData.graphicOffset;
        }

        //reset the giftbox
        giftboxMesh.sharedMaterial.color = Color.gray;
        rewardGO.SetActiveRecursively(false);
        pullArrowPanel.BringIn();

        Managers.Audio.PlaySound((AudioClip)ResourceManager.commonBundle.RetrieveAsset(DEFAULT_AUDIO));
    }

    /// <summary>
    /// Static, so any MonoBehaviour can call it; the overlay hide runs as a coroutine on oContext.
    /// Nothing happens when oPack is null.
    /// </summary>
    public static void GoToReward(MonoBehaviour oContext, ShiftPack oPack, GameState oTo) {
        if (oPack != null) {
            oContext.StartCoroutine(Managers.Gui.HidePanelOverlay(0.5f));
            Managers.Game.currentShiftPack = oPack;

            Managers.Game.SetState(oTo);
        }
    }
}
