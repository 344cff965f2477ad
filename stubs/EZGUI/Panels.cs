// Stand-in for the EZ GUI plug-in's panels: UIPanelBase/UIPanel (a group of controls brought in and dismissed
// through named transitions), EZTransition (elements that tween the panel, AnimParams) and UIPanelManager (shows one
// of its panels at a time). A panel brought in is active. The temporary transition delegates are called, once, when
// the next transition ends (unscaled time, so a paused game's menus still move); a dismissed panel is made inactive
// after them, unless they have started another transition.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One tween of a transition: what it does to its subject (the panel unless set), when and how long.</summary>
[Serializable]
public class AnimParams
{
	public EZAnimation.ANIM_TYPE type;
	public EZAnimation.ANIM_MODE mode = EZAnimation.ANIM_MODE.To;
	public GameObject subject;
	public float delay, duration;
	public Vector3 vec;
	public Color color = Color.white;
}

[Serializable]
public class EZTransition
{
	public string name = "";
	public List<AnimParams> animParams = new List<AnimParams>();
	[NonSerialized] List<EZAnimation> running = new List<EZAnimation>();

	public EZTransition() { }
	public EZTransition(string name) { this.name = name; }

	public AnimParams AddElement(EZAnimation.ANIM_TYPE type)
	{
		AnimParams p = new AnimParams { type = type };
		animParams.Add(p);
		return p;
	}

	/// <summary>Stops the transition where it is: its end (and the panel's delegates) will not come.</summary>
	public void StopSafe()
	{
		foreach (EZAnimation a in running)
			a.Stop();
		running.Clear();
	}

	internal void Start(GameObject panel, bool immediate, Action onEnd)
	{
		StopSafe();
		float length = 0f;
		foreach (AnimParams p in animParams)
		{
			GameObject go = p.subject != null ? p.subject : panel;
			length = Math.Max(length, p.delay + p.duration);
			// Every moving element eases with quadraticOut and every fade is linear here, whatever
			// curve it was given; in EZ GUI each element has its own easing.
			if (p.type == EZAnimation.ANIM_TYPE.Translate)
				running.Add(AnimatePosition.Do(go, p.mode, p.vec, EZAnimation.quadraticOut, p.duration, p.delay));
			else if (p.type == EZAnimation.ANIM_TYPE.Scale)
				running.Add(AnimateScale.Do(go, p.mode, p.vec, EZAnimation.quadraticOut, p.duration, p.delay));
			else if (p.type == EZAnimation.ANIM_TYPE.Rotate)
				running.Add(AnimateRotation.Do(go, p.mode, p.vec, EZAnimation.quadraticOut, p.duration, p.delay));
			else
				foreach (SpriteRoot s in go.GetComponentsInChildren<SpriteRoot>())
					running.Add(FadeSprite.Do(s, p.mode, p.color, EZAnimation.linear, p.duration, p.delay));
		}
		running.Add(new Timer(panel, length, onEnd));
		if (immediate)
			foreach (EZAnimation a in running.ToArray())
				a.End();
	}

	/// <summary>Waits the transition's length, then ends it.</summary>
	class Timer : EZAnimation
	{
		readonly GameObject panel;

		public Timer(GameObject panel, float length, Action onEnd)
		{
			this.panel = panel;
			Begin(length, 0f, linear, null, a => onEnd());
		}

		protected override bool TargetGone { get { return panel == null; } }
		protected override void Capture() { }
		protected override void Apply(float p) { }
	}
}

public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionDelegate(UIPanelBase panel, EZTransition transition);

	/// <summary>The panel's place in its UIPanelManager.</summary>
	public int index;
	/// <summary>The transitions, named after the show modes ("Bring In Forward", ...).</summary>
	public EZTransition[] transitions = Array.ConvertAll(UIPanelManager.ModeNames, n => new EZTransition(n));
	[NonSerialized] TransitionDelegate tempDelegates;
	[NonSerialized] EZTransition current;

	public EZTransition GetTransition(string transName) { return Array.Find(transitions, t => t.name == transName); }
	public EZTransition GetTransition(UIPanelManager.SHOW_MODE mode) { return GetTransition(UIPanelManager.ModeNames[(int)mode]); }

	public void AddTempTransitionDelegate(TransitionDelegate del) { tempDelegates += del; }

	public void BringIn() { StartTransition(UIPanelManager.SHOW_MODE.BringInForward, false); }
	public void Dismiss() { StartTransition(UIPanelManager.SHOW_MODE.DismissForward, false); }
	public void BringInImmediate() { StartTransition(UIPanelManager.SHOW_MODE.BringInForward, true); }
	public void DismissImmediate() { StartTransition(UIPanelManager.SHOW_MODE.DismissForward, true); }

	public void StartTransition(UIPanelManager.SHOW_MODE mode, bool immediate)
	{
		bool bringIn = mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack;
		if (current != null)
			current.StopSafe();
		if (bringIn)
			gameObject.SetActive(true);
		EZTransition t = current = GetTransition(mode);
		t.Start(gameObject, immediate, () => TransitionEnded(t, bringIn));
	}

	void TransitionEnded(EZTransition t, bool bringIn)
	{
		current = null;
		TransitionDelegate call = tempDelegates;
		tempDelegates = null;
		if (call != null)
			call(this, t);
		if (!bringIn && current == null)
			gameObject.SetActive(false);
	}
}

public class UIPanel : UIPanelBase { }

/// <summary>Shows one of its panels (its children, found by their index) at a time.</summary>
public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack }
	internal static readonly string[] ModeNames = { "Bring In Forward", "Bring In Back", "Dismiss Forward", "Dismiss Back" };

	[NonSerialized] UIPanelBase current;

	UIPanelBase[] Panels() { return Array.FindAll(GetComponentsInChildren<UIPanelBase>(true), p => p.transform.parent == transform); }

	public void BringInImmediate(int panelIndex)
	{
		UIPanelBase panel = Array.Find(Panels(), p => p.index == panelIndex);
		if (panel == null)
			return;
		foreach (UIPanelBase other in Panels())
			if (other != panel && other.gameObject.activeSelf)
				other.DismissImmediate();
		panel.BringInImmediate();
		current = panel;
	}

	public void DismissImmediate()
	{
		if (current != null)
			current.DismissImmediate();
		current = null;
	}
}
