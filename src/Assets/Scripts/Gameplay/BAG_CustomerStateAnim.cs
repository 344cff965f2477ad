/*
 * Drives the customer card's look for each mood: SetAnimState shifts the sprite sheet's texture
 * offset, plays that mood's clip and plays its sound. Start finds the scene object named
 * CustomerCard and takes the first Animation and SkinnedMeshRenderer under it; if none is found,
 * SetAnimState does nothing and SetupCustomerCard skips its work. SetupCustomerCard puts
 * customerSpriteSheet on the renderer at offset zero, and each mood then picks its part of the
 * sheet by offset. The last state set is remembered, so repeating a state does not restart its
 * clip or sound.
 */
using UnityEngine;

/// <summary>
/// Manages the Customer animation and sprite state production.
/// </summary>
public class BAG_CustomerStateAnim : MonoBehaviour
{                       
    public Texture2D customerSpriteSheet;    
    /// <summary>
    /// Clip and sound settings for each mood, read by the matching case in SetAnimState.
    /// </summary>
    public AnimStateInfo happyAnimState;
    public AnimStateInfo neutralAnimState;
    public AnimStateInfo irritatedAnimState;
    public AnimStateInfo angryAnimState;
    public AnimStateInfo furiousAnimState;
    
    /// <summary>
    /// Starts as NONE, so the first call with any other state always runs its case.
    /// </summary>
    private CustomerState      currentState;
    private Animation          customerAnim;
    private SkinnedMeshRenderer customerRenderer;
    private Sprite             customerGraphic;

	// Use this for initialization
	void Start () 
    {
        currentState = CustomerState.NONE;
        GameObject go = GameObject.Find("CustomerCard");
        
        if (go != null)
        {
            customerAnim = go.GetComponentInChildren<Animation>();
            customerRenderer = go.GetComponentInChildren<SkinnedMeshRenderer>();
        }
	}

    #region Handle anim and sprite states
    public void SetAnimState(CustomerState state)
    {
        //if we don't have any anims on this character we're done
        if (customerAnim == null)
            return;
        
        if (currentState != state)
        {
            // The previous mood's clip stops before the new one is added and played.
            customerAnim.Stop();
            
            switch (state)
            {
                case CustomerState.HAPPY: 
                    {   
                        // Texture x offsets step by a quarter of the texture: happy 0, neutral
                        // 0.25, irritated 0.5, angry 0.75.
                        customerRenderer.material.mainTextureOffset = Vector2.zero;
                        if (happyAnimState.stateAnim != null)
                        {
                            // The clip is registered under a fixed name so Play can start it by
                            // that name.
                            customerAnim.AddClip(happyAnimState.stateAnim, "HappyAnim");
                            if (happyAnimState.loopAnim)
                            {
                                customerAnim.wrapMode = WrapMode.Loop;
                            }
                            else
                            {
                                // Non-looping happy, neutral and irritated clips play once.
                                customerAnim.wrapMode = WrapMode.Once;
                            }
                            customerAnim.Play("HappyAnim");
                        }

                        if (happyAnimState.stateSound != null)
                        {
                            Managers.Audio.PlaySound(happyAnimState.stateSound, true, happyAnimState.loopSound);
                        }

                        break;
                    }
                case CustomerState.NEUTRAL:
                    {
                        customerRenderer.material.mainTextureOffset = new Vector2(0.25f, 0.0f);
                        if (neutralAnimState.stateAnim != null)
                        {
                            customerAnim.AddClip(neutralAnimState.stateAnim, "NeutralAnim");
                            if (neutralAnimState.loopAnim)
                            {
                                customerAnim.wrapMode = WrapMode.Loop;
                            }
                            else
                            {
                                customerAnim.wrapMode = WrapMode.Once;
                            }
                            customerAnim.Play("NeutralAnim");
                        }

                        if (neutralAnimState.stateSound != null)
                        {
                            Managers.Audio.PlaySound(neutralAnimState.stateSound, true, neutralAnimState.loopSound);
                        }

                        break;
                    }
                case CustomerState.IRRITATED:
                    {
                        customerRenderer.material.mainTextureOffset = new Vector2(0.50f, 0.0f);
                        if (irritatedAnimState.stateAnim != null)
                        {
                            customerAnim.AddClip(irritatedAnimState.stateAnim, "IrritatedAnim");
                            if (irritatedAnimState.loopAnim)
                            {
                                customerAnim.wrapMode = WrapMode.Loop;
                            }
                            else
                            {
                                customerAnim.wrapMode = WrapMode.Once;
                            }
                            customerAnim.Play("IrritatedAnim");
                        }

                        if (irritatedAnimState.stateSound != null)
                        {
                            Managers.Audio.PlaySound(irritatedAnimState.stateSound, true, irritatedAnimState.loopSound);
                        }

                        break;
                    }
                case CustomerState.ANGRY:
                    {
                        customerRenderer.material.mainTextureOffset = new Vector2(0.75f, 0.0f);
                        if (angryAnimState.stateAnim != null)
                        {
                            customerAnim.AddClip(angryAnimState.stateAnim, "AngryAnim");
                            if (angryAnimState.loopAnim)
                            {
                                customerAnim.wrapMode = WrapMode.Loop;
                            }
                            else
                            {
                                // Non-looping angry and furious clips use ClampForever and hold
                                // their last frame.
                                customerAnim.wrapMode = WrapMode.ClampForever;
                            }
                            customerAnim.Play("AngryAnim");
                        }

                        if (angryAnimState.stateSound != null)
                        {
                            Managers.Audio.PlaySound(angryAnimState.stateSound, true, angryAnimState.loopSound);
                        }

                        break;
                    }
                case CustomerState.FURIOUS:
                    {
                        // Furious reuses the angry 0.75 offset and differs only in its clip and
                        // sound.
                        customerRenderer.material.mainTextureOffset = new Vector2(0.75f, 0.0f);
                        if (furiousAnimState.stateAnim != null)
                        {
                            customerAnim.AddClip(furiousAnimState.stateAnim, "FuriousAnim");
                            if (furiousAnimState.loopAnim)
                            {
                                customerAnim.wrapMode = WrapMode.Loop;
                            }
                            else
                            {
                                customerAnim.wrapMode = WrapMode.ClampForever;
                            }
                            customerAnim.Play("FuriousAnim");
                        }

                        if (furiousAnimState.stateSound != null)
                        {
                            Managers.Audio.PlaySound(furiousAnimState.stateSound, true, furiousAnimState.loopSound);
                        }

                        break;
                    }
                default:
                    {
                        // NONE and any other unlisted state only reset the offset, with no
                        // animation or sound.
                        customerRenderer.material.mainTextureOffset = Vector2.zero;
                        break;
                    }
            }
        }
        
        // Only Start resets this, so after ResetCustomerCard a repeat of the current state still
        // does nothing.
        currentState = state;        
    }
    #endregion

    public void SetupCustomerCard()
    {
        if (customerRenderer != null)
        {
            // Reading material gives this renderer its own material instance, so the sheet change
            // affects only this card.
            customerRenderer.material.mainTexture = customerSpriteSheet;
            customerRenderer.material.mainTextureOffset = Vector2.zero;            
        }
    }

    public void ResetCustomerCard()
    {
        if (customerAnim != null)
        {
            // Only stops playback; currentState and the texture offset stay as they were.
            customerAnim.Stop();
        }
    }
}
