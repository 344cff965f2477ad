// Stand-in for the EZ GUI plug-in's UIManager (the game reaches it as Managers.EZGUI): each frame it reads the
// touches from UnityEngine.Input, finds the control under each pointer by a raycast through Camera.main (the
// nearest collider takes the touch), and hands the control and the pointer listeners PRESS when the pointer goes
// down, DRAG while it moves (a scroll list under it scrolls), and RELEASE then TAP when it comes up over the same
// control (RELEASE_OFF to the pressed control otherwise). It also holds the default font and its material.
// There is one at a time: a second one in the scene stays idle while the first lives.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);

	class Pointer
	{
		public IUIObject pressed;
		public UIScrollList list;
		public Camera camera;
		public Vector3 origPos, lastPos;
		public bool dragged;
	}

	public TextAsset defaultFont;
	public Material defaultFontMaterial;
	static UIManager instance;
	[NonSerialized] PointerInfoDelegate listeners;
	[NonSerialized] Dictionary<int, Pointer> pointers = new Dictionary<int, Pointer>();

	public void AddMouseTouchPtrListener(PointerInfoDelegate del) { listeners += del; }
	public void RemoveMouseTouchPtrListener(PointerInfoDelegate del) { listeners -= del; }

	void Awake()
	{
		if (instance == null)
			instance = this;
	}

	void Update()
	{
		if (instance == null)
			instance = this;
		if (instance != this)
			return;
		foreach (Touch t in Input.touches)
			Handle(t.fingerId, t.phase, t.position);
	}

	void Handle(int id, TouchPhase phase, Vector3 pos)
	{
		Pointer p;
		Camera cam;
		Collider hitCollider;
		if (phase == TouchPhase.Began || !pointers.TryGetValue(id, out p))
		{
			IUIObject hit = Raycast(pos, out cam, out hitCollider);
			p = new Pointer { pressed = hit, camera = cam, origPos = pos, lastPos = pos, list = ListAt(hitCollider) };
			pointers[id] = p;
			Send(p, id, POINTER_INFO.INPUT_EVENT.PRESS, hit, pos);
			return;
		}
		if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
		{
			pointers.Remove(id);
			if (p.list != null && p.dragged)
				p.list.EndDrag();
			IUIObject over = Raycast(pos, out cam, out hitCollider);
			if (over == p.pressed && phase == TouchPhase.Ended)
			{
				Send(p, id, POINTER_INFO.INPUT_EVENT.RELEASE, over, pos);
				Send(p, id, POINTER_INFO.INPUT_EVENT.TAP, over, pos);
			}
			else
				Send(p, id, POINTER_INFO.INPUT_EVENT.RELEASE_OFF, p.pressed, pos);
			return;
		}
		if (pos == p.lastPos)
			return;
		if (p.list != null && p.camera != null)
			p.list.Drag(p.camera, p.lastPos, pos);
		p.dragged = true;
		p.lastPos = pos;
		Send(p, id, POINTER_INFO.INPUT_EVENT.DRAG, p.pressed, pos);
	}

	void Send(Pointer p, int id, POINTER_INFO.INPUT_EVENT evt, IUIObject target, Vector3 pos)
	{
		POINTER_INFO ptr = new POINTER_INFO { evt = evt, targetObj = target, devicePos = pos, origPos = p.origPos };
		if (target is UnityEngine.Object && (UnityEngine.Object)target)
			target.OnInput(ref ptr);
		if (listeners != null)
			listeners(ptr);
	}

	/// <summary>The control of the nearest collider a ray through the point hits (none when that collider is not a control's).</summary>
	IUIObject Raycast(Vector3 pos, out Camera cam, out Collider hitCollider)
	{
		cam = Camera.main;
		hitCollider = null;
		if (cam == null || !cam.isActiveAndEnabled)
			return null;
		foreach (RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(pos), Mathf.Infinity, cam.cullingMask))
		{
			IUIObject o = ControlAt(h.collider.transform);
			if (o is SpriteRoot && ((SpriteRoot)o).IsHidden())
				continue;
			hitCollider = h.collider;
			return o;
		}
		return null;
	}

	static IUIObject ControlAt(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			IUIObject o = t.GetComponent<IUIObject>();
			if (o != null)
				return o;
		}
		return null;
	}

	static UIScrollList ListAt(Collider c)
	{
		for (Transform t = c == null ? null : c.transform; t != null; t = t.parent)
			if (t.GetComponent<UIScrollList>() != null)
				return t.GetComponent<UIScrollList>();
		return null;
	}
}
