/*
 * Base for a tappable powerup button with a limited number of uses. A tap starts Activate, which
 * checks the remaining uses and the subclass's CanActivate, spends one use, and then runs the
 * subclass's ActivateInternal. When the last use is spent, the button stops listening for taps and
 * notifies the callback set by SetUsedDelegate. EnableUI and DisableUI switch the button and its
 * children on or off together.
 */
using UnityEngine;
using System.Collections;

public abstract class Powerup : MonoBehaviour
{
    UIButton button;
    public string powerupName = string.Empty;
    public string description = string.Empty;
    public int uses = 1;
    public bool passive;
    public int priority;
    /// <summary>
    /// The single listener set through SetUsedDelegate; a second call replaces the first.
    /// </summary>
    System.Action<Powerup> PowerupUsed;
    protected bool inUse;
    
    void Awake()
    {
        button = GetComponent<UIButton>();
        button.SetInputDelegate(PressedDelegate);
    }
    
    void PressedDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            StartCoroutine(Activate());
        }
    }
    
    protected virtual bool CanActivate()
    {
        return true;
    }

    public IEnumerator Activate()
    {
        // An exhausted powerup does nothing and records no analytics.
        if (uses <= 0)
            yield break;

        if (CanActivate())
        {
            uses--;
            // On the last use, taps are unhooked and the listener is told before the effect runs.
            // For example, with uses = 1, the first tap brings uses to 0, and later calls stop at
            // the check above.
            if (uses <= 0)
            {
                button.RemoveInputDelegate(PressedDelegate);
                if (PowerupUsed != null)
                {
                    PowerupUsed(this);
                }
            }

            AnalyticsManager.Powerup_Used(powerupName);
            // The coroutine waits for the subclass effect, so a caller yielding on Activate
            // resumes only after the effect finishes.
            yield return StartCoroutine(ActivateInternal());
        }
    }

    public IEnumerator ActivatePassive()
    {
        if (passive)
        {
            // Passive powerups go through the same use counting as tapped ones.
            yield return StartCoroutine(Activate());
        }
    }

    public virtual void Select()
    {
        inUse = true;
    }

    public virtual void Unselect()
    {
        inUse = false;
    }

    protected abstract IEnumerator ActivateInternal();

    public void EnableUI()
    {
        button.controlIsEnabled = true;
        // This toggles only the child objects; the button's own object stays active and only its
        // control flag changes.
        foreach (Transform child in transform)
            child.gameObject.SetActiveRecursively(true);
    }

    public void DisableUI()
    {
        button.controlIsEnabled = false;
        foreach (Transform child in transform)
            child.gameObject.SetActiveRecursively(false);
    }

    public void SetUsedDelegate(System.Action<Powerup> usedDelegate)
    {
        PowerupUsed = usedDelegate;
    }

    public virtual string GetDescription()
    {
        return LanguageManager.String_TryGetValue(description);
    }
}
