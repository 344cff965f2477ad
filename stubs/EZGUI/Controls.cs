// Stand-in for the EZ GUI plug-in's controls: POINTER_INFO (a pointer event), IUIObject, and the controls
// UIButton, UIButton3D, UIStateToggleBtn, UIProgressBar and UIListItemContainer. UIManager hands each control the
// events of the pointer over its collider; an enabled, shown and active control passes them to its input delegate.
using System;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, RELEASE_OFF, TAP, DRAG }

	public INPUT_EVENT evt;
	/// <summary>The control the pointer is over (null if none).</summary>
	public IUIObject targetObj;
	/// <summary>The pointer's position now and where it went down, in screen pixels.</summary>
	public Vector3 devicePos, origPos;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	object Data { get; set; }
	void OnInput(ref POINTER_INFO ptr);
}

/// <summary>The common part of the controls: enabled state, text, data and the input delegate.</summary>
public class UIControl : AutoSpriteBase, IUIObject
{
	[SerializeField] bool isEnabled = true;
	[SerializeField] string label = "";
	[NonSerialized] EZInputDelegate inputDelegate;

	public object Data { get; set; }

	public bool controlIsEnabled { get { return isEnabled; } set { isEnabled = value; } }

	/// <summary>The control's label: the text of its SpriteText child if it has one.</summary>
	public string Text
	{
		get { SpriteText t = GetComponentInChildren<SpriteText>(); return t != null ? t.Text : label; }
		set
		{
			label = value ?? "";
			SpriteText t = GetComponentInChildren<SpriteText>();
			if (t != null)
				t.Text = label;
		}
	}

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void RemoveInputDelegate(EZInputDelegate del) { inputDelegate -= del; }

	/// <summary>Hiding a control also hides its label.</summary>
	public override void Hide(bool hide)
	{
		base.Hide(hide);
		foreach (SpriteText t in GetComponentsInChildren<SpriteText>(true))
			t.Hide(hide);
	}

	/// <summary>True if the control takes input now: enabled, shown and active.</summary>
	bool TakesInput { get { return isEnabled && !IsHidden() && gameObject.activeInHierarchy; } }

	public void OnInput(ref POINTER_INFO ptr)
	{
		if (!TakesInput)
			return;
		React(ref ptr);
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}

	/// <summary>What the control itself does with an event, before its delegate hears of it.</summary>
	protected virtual void React(ref POINTER_INFO ptr) { }
}

public class UIButton : UIControl { }

/// <summary>A button on a 3D object: its own collider and renderer, whose bounds it leaves alone.</summary>
public class UIButton3D : UIControl
{
	protected override void UpdateBounds() { }
}

/// <summary>A button that steps through its states (one animation each) on every tap.</summary>
public class UIStateToggleBtn : UIControl
{
	public void SetToggleState(int state) { SetState(state); }

	protected override void React(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			SetState(animations.Length > 0 ? (CurAnimIndex + 1) % animations.Length : 1 - CurAnimIndex);
	}
}

/// <summary>A bar filled to Value (0 to 1).</summary>
public class UIProgressBar : UIControl
{
	[SerializeField] float value;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

/// <summary>An item of a UIScrollList.</summary>
public interface IUIListObject
{
	Transform transform { get; }
	int Index { get; set; }
	bool selected { get; set; }
}

/// <summary>A list item holding other controls (its children).</summary>
public class UIListItemContainer : UIControl, IUIListObject
{
	public int Index { get; set; }
	public bool selected { get; set; }
}
