// Stand-in for the EZ GUI plug-in's UIScrollList: a row (or column) of items made from prefabs, itemSpacing apart,
// that scrolls when dragged (through UIManager) or told to, and snaps to the nearest item when the drag ends.
// When a scroll ends on an item, that item becomes the selected one and the item-snapped delegates hear of it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public delegate void ItemSnappedDelegate(IUIListObject item);

	public bool horizontal = true;
	public float itemSpacing = 1f;
	public float snapTime = 0.3f;
	[NonSerialized] List<IUIListObject> items = new List<IUIListObject>();
	[NonSerialized] IUIListObject selectedItem;
	[NonSerialized] ItemSnappedDelegate snapped;
	// How far the list is scrolled: 0 shows the first item, itemSpacing the second, and so on.
	[NonSerialized] float scroll;
	[NonSerialized] EZAnimation scrolling;

	public object Data { get; set; }
	/// <summary>
	/// Input reaching the list itself is ignored here; only Drag and EndDrag move it. In EZ GUI the
	/// list scrolls on its own pointer events.
	/// </summary>
	public void OnInput(ref POINTER_INFO ptr) { }

	public IUIListObject SelectedItem { get { return selectedItem; } }

	public void AddItemSnappedDelegate(ItemSnappedDelegate del) { snapped += del; }
	public void RemoveItemSnappedDelegate(ItemSnappedDelegate del) { snapped -= del; }

	/// <summary>Makes an item from a prefab and puts it at the end of the list.</summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		go.transform.localRotation = Quaternion.identity;
		IUIListObject item = go.GetComponent<IUIListObject>() ?? go.AddComponent<UIListItemContainer>();
		items.Add(item);
		RepositionItems();
		return item;
	}

	public void RepositionItems()
	{
		items.RemoveAll(i => !(i is UnityEngine.Object && (UnityEngine.Object)i));
		for (int i = 0; i < items.Count; i++)
		{
			items[i].Index = i;
			float along = i * itemSpacing - scroll;
			items[i].transform.localPosition = horizontal ? new Vector3(along, 0f, 0f) : new Vector3(0f, -along, 0f);
		}
	}

	public void SetSelectedItem(int index)
	{
		selectedItem = index >= 0 && index < items.Count ? items[index] : null;
		foreach (IUIListObject item in items)
			item.selected = item == selectedItem;
	}

	/// <summary>Scrolls so the item is in front, over the given time (at once if 0), then snaps to it.</summary>
	public void ScrollToItem(int index, float time)
	{
		if (items.Count == 0)
			return;
		index = Mathf.Clamp(index, 0, items.Count - 1);
		if (scrolling != null)
			scrolling.Stop();
		scrolling = null;
		if (time <= 0f)
		{
			SetScroll(index * itemSpacing);
			SnappedTo(index);
			return;
		}
		scrolling = new Scroll(this, index, time);
	}

	void SetScroll(float value)
	{
		scroll = value;
		RepositionItems();
	}

	void SnappedTo(int index)
	{
		SetSelectedItem(index);
		if (snapped != null)
			snapped(items[index]);
	}

	/// <summary>A pointer dragged from one screen point to another (seen through cam): the list follows it.</summary>
	internal void Drag(Camera cam, Vector3 from, Vector3 to)
	{
		if (scrolling != null)
			scrolling.Stop();
		scrolling = null;
		float z = cam.WorldToScreenPoint(transform.position).z;
		Vector3 d = cam.ScreenToWorldPoint(new Vector3(to.x, to.y, z)) - cam.ScreenToWorldPoint(new Vector3(from.x, from.y, z));
		Vector3 local = transform.InverseTransformDirection(d);
		float max = Math.Max(0, items.Count - 1) * itemSpacing;
		SetScroll(Mathf.Clamp(scroll + (horizontal ? -local.x : local.y), 0f, max));
	}

	internal void EndDrag()
	{
		if (items.Count > 0)
			ScrollToItem(Mathf.RoundToInt(scroll / itemSpacing), snapTime);
	}

	class Scroll : EZAnimation
	{
		readonly UIScrollList list;
		readonly float to;
		float from;

		public Scroll(UIScrollList list, int index, float time)
		{
			this.list = list;
			to = index * list.itemSpacing;
			Begin(time, 0f, quadraticOut, null, a => list.SnappedTo(index));
		}

		protected override bool TargetGone { get { return list == null; } }
		protected override void Capture() { from = list.scroll; }
		protected override void Apply(float p) { list.SetScroll(from + (to - from) * p); }
	}
}
