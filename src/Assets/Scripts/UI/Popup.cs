/*
 * Base for modal popups whose text and callbacks come from a PopupData that must be set with
 * SetPopupData before Show. Show blocks game input, lays out one or two buttons and brings the
 * panel in, with input turned back on when that transition ends. A tap on either button runs its
 * callback and then Hide, which dismisses the panel. When the dismiss transition ends, Hide clears
 * the callbacks and label caches, fires the closed and dequeued callbacks and deactivates the
 * object.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
	public const string DEFAULT_AUDIO = "sfx_popup_appear";
	public UIButton leftButton;
	public UIButton rightButton;
	public UIPanel panel;
	protected GameObject icon;
	[HideInInspector]
	public object data;
	public Action<Popup> __opened;
	public Action<Popup> __closed;
	protected Action<Popup> __left;
	protected Action<Popup> __right;
	protected PopupData popupData;
	private SpriteText[] popupLabels;
	private LanguageLocaliseSpriteText[] localizedLabels;
	/// <summary>
	/// -1 marks an x position not yet captured; each button's x is read once, on the first Show,
	/// and restored on every later Show.
	/// </summary>
	private float leftButtonX = -1f;
	private float rightButtonX = -1f;
	private void Awake()
	{
		// The popup survives scene loads, so it can be reused across scenes.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
	protected virtual void Start()
	{
		if (leftButton != null)
		{
			leftButton.SetInputDelegate(LeftButtonDelegate);
		}
		if (rightButton != null)
		{
			rightButton.SetInputDelegate(RightButtonDelegate);
		}
		// The popup starts scaled to zero, hidden until the panel transition brings it in.
		base.transform.localScale = Vector3.zero;
	}
	private void LeftButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Managers.Gui.PlayForwardButtonPress();
			LeftButton();
		}
	}
	private void RightButtonDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			Managers.Gui.PlayForwardButtonPress();
			RightButton();
		}
	}
	public virtual void Show()
	{
		// This also reactivates any button that an earlier Show hid.
		base.gameObject.SetActiveRecursively(true);
		Managers.Game.inputActive = false;
		__opened = popupData.openedCallback;
		__closed = popupData.closedCallback;
		__left = popupData.leftButtonCallback;
		__right = popupData.rightButtonCallback;
		if (rightButton != null)
		{
			rightButton.Text = popupData.rightButtonText;
		}
		if (leftButton != null)
		{
			leftButton.Text = popupData.leftButtonText;
		}
		// Restoring the captured x undoes the centring applied when a previous Show had only one
		// button.
		if (leftButton != null && leftButtonX == -1f)
		{
			leftButtonX = leftButton.transform.localPosition.x;
		}
		if (rightButton != null && rightButtonX == -1f)
		{
			rightButtonX = rightButton.transform.localPosition.x;
		}
		bool hasRightButton = true;
		bool hasLeftButton = true;
		if (leftButton != null)
		{
			Vector3 leftPosition = leftButton.transform.localPosition;
			leftPosition.x = leftButtonX;
			leftButton.transform.localPosition = leftPosition;
		}
		if (rightButton != null)
		{
			Vector3 rightPosition = rightButton.transform.localPosition;
			rightPosition.x = rightButtonX;
			rightButton.transform.localPosition = rightPosition;
		}
		// An empty button text means that button is not shown.
		if (popupData.rightButtonText == string.Empty)
		{
			if (rightButton != null)
			{
				rightButton.gameObject.SetActiveRecursively(false);
			}
			hasRightButton = false;
		}
		if (popupData.leftButtonText == string.Empty)
		{
			if (leftButton != null)
			{
				leftButton.gameObject.SetActiveRecursively(false);
			}
			hasLeftButton = false;
		}
		// A lone button is moved to x 0 so that it sits centred.
		if (hasRightButton && !hasLeftButton && rightButton != null)
		{
			Vector3 rightPosition = rightButton.transform.localPosition;
			rightPosition.x = 0f;
			rightButton.transform.localPosition = rightPosition;
		}
		if (hasLeftButton && !hasRightButton && leftButton != null)
		{
			Vector3 leftPosition = leftButton.transform.localPosition;
			leftPosition.x = 0f;
			leftButton.transform.localPosition = leftPosition;
		}
		base.transform.localScale = Vector3.zero;
		// The temporary delegate runs once, after BringIn finishes, so taps made during the
		// animation are ignored.
		panel.AddTempTransitionDelegate(delegate
		{
			Managers.Game.inputActive = true;
		});
		panel.BringIn();
		if (this.__opened != null)
		{
			this.__opened(this);
		}
	}
	public virtual void Hide()
	{
		Managers.Game.inputActive = false;
		this.data = null;
		if (base.gameObject != null && base.gameObject.active)
		{
			// Cleanup waits for the dismiss transition to finish, so the popup stays visible and
			// input stays blocked until then.
			panel.AddTempTransitionDelegate(delegate
			{
				popupLabels = null;
				localizedLabels = null;
				__right = null;
				__left = null;
				__opened = null;
				if (this.__closed != null)
				{
					this.__closed(this);
					this.__closed = null;
				}
				Managers.Game.inputActive = true;
				// The scale is reset to one before the object is deactivated.
				base.transform.localScale = Vector3.one;
				base.gameObject.SetActiveRecursively(false);
				if (popupData.dequeuedCallback != null)
				{
					popupData.dequeuedCallback(this);
				}
			});
			panel.Dismiss();
		}
	}
	public void LeftButton()
	{
		// The callback runs before Hide clears data, so it can still read it.
		if (this.__left != null)
		{
			this.__left(this);
		}
		this.Hide();
	}
	public void RightButton()
	{
		if (this.__right != null)
		{
			this.__right(this);
		}
		this.Hide();
	}
	public GameObject GetIcon()
	{
		return this.icon;
	}
	public void SetPopupData(PopupData newPopupData)
	{
		this.popupData = newPopupData;
	}
	public PopupData GetPopupData()
	{
		return this.popupData;
	}
	public void ReplaceText(string pToReplace, string pReplaceWith)
	{
		// The label arrays are collected on the first call and cached; the Hide cleanup clears
		// them, so the next call rescans the labels.
		if (this.popupLabels == null)
		{
			this.popupLabels = base.GetComponentsInChildren<SpriteText>();
			this.localizedLabels = base.GetComponentsInChildren<LanguageLocaliseSpriteText>();
			for (int i = 0; i < this.localizedLabels.Length; i++)
			{
				// Init runs on every localised label before any text is read.
				this.localizedLabels[i].Init();
			}
		}
		for (int j = 0; j < this.popupLabels.Length; j++)
		{
			string text = this.popupLabels[j].Text;
			// For example, replacing "{0}" with "50" turns "Win {0}" into "Win 50" in every label
			// that contains it.
			text = text.Replace(pToReplace, pReplaceWith);
			this.popupLabels[j].Text = text;
		}
	}
}
