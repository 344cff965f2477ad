// The building blocks of the content builders: objects, sprites, labels, buttons and panels made the way the
// Unity editor would have saved them (components with the values the game's code reads). Art is blank: a sprite
// has a size and a blank material, a label has its text.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BagIt.Content
{
	static class Kit
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		#region Objects
		public static GameObject Go(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.layer = parent.gameObject.layer;
				go.transform.SetParent(parent, false);
			}
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(GameObject go) where T : Component
		{
			return go.AddComponent<T>();
		}

		public static T Add<T>(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f) where T : Component
		{
			return Go(name, parent, x, y, z).AddComponent<T>();
		}

		/// <summary>A prefab (an asset, outside every scene), built once.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(name, out prefab))
				return prefab;
			prefab = Engine.BuildAsset(() => new GameObject(name));
			prefabs[name] = prefab;
			Engine.BuildAsset(() => { build(prefab); return prefab; });
			return prefab;
		}

		public static void Layer(GameObject go, string layer)
		{
			Util.SetLayerRecursively(go, layer);
		}

		public static Material Material(string name)
		{
			return Resources.Load("Materials/" + name, typeof(Material)) as Material;
		}

		public static TextAsset Text(string path)
		{
			return Resources.Load(path, typeof(TextAsset)) as TextAsset;
		}
		#endregion

		#region Sprites and labels
		public static T Sprite<T>(Transform parent, string name, float w, float h, float x = 0f, float y = 0f, float z = 0f) where T : SpriteRoot
		{
			T sprite = Add<T>(parent, name, x, y, z);
			sprite.width = w;
			sprite.height = h;
			sprite.renderer.sharedMaterial = Material("sprites");
			return sprite;
		}

		public static SpriteText Label(Transform parent, string name, string text, float size, float x = 0f, float y = 0f, float z = -0.1f)
		{
			SpriteText label = Add<SpriteText>(parent, name, x, y, z);
			label.text = text;
			label.characterSize = size;
			label.anchor = SpriteText.Anchor_Pos.Middle_Center;
			label.font = Text("Fonts/Default");
			label.renderer.sharedMaterial = Material("font");
			return label;
		}

		/// <summary>A label whose text is the language's string for the key (and follows language changes).</summary>
		public static SpriteText LocalisedLabel(Transform parent, string name, string key, float size, float x = 0f, float y = 0f, float z = -0.1f)
		{
			SpriteText label = Label(parent, name, key, size, x, y, z);
			label.gameObject.AddComponent<LanguageLocaliseSpriteText>().overrideKey = key;
			return label;
		}
		#endregion

		#region Controls and panels
		/// <summary>A control with a collider of its size; a label key (if any) becomes its "control_text" child.</summary>
		public static T Control<T>(Transform parent, string name, float w, float h, float x = 0f, float y = 0f, float z = 0f, string labelKey = null) where T : UIControl
		{
			T control = Sprite<T>(parent, name, w, h, x, y, z);
			control.gameObject.AddComponent<BoxCollider>().size = new Vector3(w, h, 0.2f);
			if (labelKey != null)
				LocalisedLabel(control.transform, "control_text", labelKey, h * 0.4f);
			return control;
		}

		/// <summary>A panel that scales in and out as it is brought in and dismissed.</summary>
		public static UIPanel Panel(Transform parent, string name, int index = 0, float x = 0f, float y = 0f, float z = 0f)
		{
			UIPanel panel = Panel(Go(name, parent, x, y, z));
			panel.index = index;
			return panel;
		}

		/// <summary>Makes the object a panel that scales in and out (a popup is its own panel).</summary>
		public static UIPanel Panel(GameObject go)
		{
			UIPanel panel = go.AddComponent<UIPanel>();
			AnimParams bringIn = panel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward).AddElement(EZAnimation.ANIM_TYPE.Scale);
			bringIn.vec = Vector3.one;
			bringIn.duration = 0.3f;
			AnimParams dismiss = panel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward).AddElement(EZAnimation.ANIM_TYPE.Scale);
			dismiss.vec = Vector3.zero;
			dismiss.duration = 0.3f;
			return panel;
		}

		/// <summary>A panel that shows and hides at once (a screen of a UIPanelManager).</summary>
		public static UIPanel Screen(Transform parent, string name, int index)
		{
			UIPanel panel = Add<UIPanel>(parent, name);
			panel.index = index;
			panel.gameObject.SetActive(false);
			return panel;
		}
		#endregion
	}
}
